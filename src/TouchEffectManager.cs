/*
 * Spawns short-lived effect objects at the pointer position. With auto on, each frame the primary
 * mouse button goes down plays the touch effect, and PlayCommonButtonClickedEffect can be called
 * for button clicks. Both methods skip silently when the prefab or uiCamera is unset.
 */
using UnityEngine;

public class TouchEffectManager : MonoBehaviour {
    [Tooltip("タッチエフェクト")]
    public GameObject touchEffect;
    [Tooltip("ボタンタッチ時の共通エフェクト")]
    public GameObject commonButtonClickedEffect;
    [Tooltip("UI 用のカメラ")]
    public Camera uiCamera;
    [Tooltip("タッチした時に自動的にエフェクトを流すか")]
    public bool auto = true;
    [Tooltip("タッチエフェクトの Z 座標。他の UI との位置調整用")]
    public float touchEffectPositionZ = -10;
    [Tooltip("ボタンタッチ時の共通エフェクトの Z 座標。他の UI との位置調整用")]
    public float commonButtonClickedEffectPositionZ = -10;

    public static TouchEffectManager Instance { get; private set; }

	void Awake()
	{
		if (Instance != null) {
			Destroy (gameObject);
		} else {
			Instance = this;
		}
	}

	// Use this for initialization
	void Start () {

    }
	
	// Update is called once per frame
	void Update () {

        if (auto) {
            if (Input.GetMouseButtonDown(0)) {
                PlayTouchEffect();
            }
        }
    }

    public void PlayTouchEffect()
    {
        if (touchEffect && uiCamera) {
            // The screen point is converted through the UI camera, and z is then replaced, so the
            // depth is always the configured value, for example -10.
            Vector3 position = uiCamera.ScreenToWorldPoint(Input.mousePosition);
            position.z = touchEffectPositionZ;

            var effect = Instantiate(touchEffect, position, Quaternion.identity);
            // Kept across scene loads so a tap that changes scenes still shows its effect; either
            // way it is destroyed after 2 seconds.
            DontDestroyOnLoad(effect);
            Destroy(effect, 2);
        }
    }

    public void PlayCommonButtonClickedEffect()
    {
        if (commonButtonClickedEffect && uiCamera) {
            Vector3 position = uiCamera.ScreenToWorldPoint(Input.mousePosition);
            position.z = commonButtonClickedEffectPositionZ;

            var effect = Instantiate(commonButtonClickedEffect, position, Quaternion.identity);
            DontDestroyOnLoad(effect);
            Destroy(effect, 2);
        }
    }
}
