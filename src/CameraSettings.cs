/*
 * Holds the camera's swipe speed, flick speed, flick friction, rotation centre and rotation axis
 * in one scene component. A static Instance finds the component lazily with FindObjectOfType and
 * caches it. When the scene has none, it logs a warning and returns null.
 */
using UnityEngine;

public class CameraSettings : MonoBehaviour
{
    [Tooltip("カメラ設定をオーバーライドするか")]
    public bool overrideCameraSettings = false;
    [Tooltip("スワイプの回転速度")]
    public float swipeRotationAngle = 1.0f;
    [Tooltip("フリックの回転速度")]
    public float flickRotationAngle = 0.1f;
    [Tooltip("フリックの減衰速度")]
    public float flickFriction = 500.0f;
    [Tooltip("回転の中心")]
    public Vector3 centerPos = new Vector3(0.0f, 0.0f, 0.0f);
    [Tooltip("回転の軸")]
    public Vector3 rotationAxis = new Vector3(0.0f, 1, 0);

    static CameraSettings instance;
    public static CameraSettings Instance
    {
        get
        {
            if (instance == null)
            {
                instance = (CameraSettings)FindObjectOfType(typeof(CameraSettings));

                if (instance == null)
                {
                    Debug.LogWarning(typeof(CameraSettings) + " was not found");
                }
            }

            return instance;
        }
    }
}
