/*
 * Binds a UI slider to the swipe rotation angle of the main camera's CameraMovement and mirrors
 * the value into a text label. The listeners are added before the slider is set to the camera's
 * current value. When that value differs from the slider's own, the assignment also sends it back
 * to the camera and the label.
 */
using UnityEngine;
using UnityEngine.UI;

public class SwipeRotationAngleSlider : MonoBehaviour
{
    public GameObject text;
    private GameObject mainCamera;
    private CameraMovement cameraMovement;
    private Text txt;

    // Use this for initialization
    void Start()
    {
        mainCamera = GameObject.FindGameObjectWithTag("MainCamera");
        cameraMovement = mainCamera.GetComponent<CameraMovement>();

        Slider mySlider = GetComponent<Slider>();
        mySlider.onValueChanged.AddListener((value) =>
        {
            // The component is looked up again on every change, so the slider still works if
            // CameraMovement was missing at Start.
            cameraMovement = mainCamera.GetComponent<CameraMovement>();
            if (cameraMovement != null)
            {
                cameraMovement.swipeRotationAngle = value;
            }
        });

        txt = text.GetComponent<Text>();
        if (txt != null)
        {
            mySlider.onValueChanged.AddListener((value) =>
            {
                txt.text = value.ToString();
            });
        }

        if (cameraMovement != null)
        {
            mySlider.value = cameraMovement.swipeRotationAngle;
            if (txt != null)
            {
                txt.text = cameraMovement.swipeRotationAngle.ToString();
            }
        }
    }
}
