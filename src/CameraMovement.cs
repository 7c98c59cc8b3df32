/*
 * Orbits this object around centerPos about rotationAxis from TouchManager input. A drag rotates
 * at once by its horizontal delta, and a completed flick sets an angular speed that FixedUpdate
 * applies and slows each step. A new touch stops any spin, and CameraSettings can replace the
 * inspector values in Awake.
 */
using UnityEngine;

public class CameraMovement : MonoBehaviour
{
    [Tooltip("スワイプの回転速度")]
    public float swipeRotationAngle = 1.0f;  

    [Tooltip("フリックの回転速度")]
    public float flickRotationAngle = 0.1f;

    [Tooltip("フリックの減衰速度")]
    public float flickFriction = 500.0f;

    [Tooltip("回転の中心")]
    public Vector3 centerPos = new Vector3( 0.0f, 0.0f, 0.0f );

    [Tooltip("回転の軸")]
    public Vector3 rotationAxis = new Vector3( 0.0f, 1.0f, 0.0f );

    /// <summary>
    /// Rotation speed left by a flick, in degrees per second.
    /// </summary>
    float rotationSpeed;

    void Awake()
    {
        if ( CameraSettings.Instance.overrideCameraSettings)
        {
            swipeRotationAngle = CameraSettings.Instance.swipeRotationAngle;
            flickRotationAngle = CameraSettings.Instance.flickRotationAngle;
            flickFriction = CameraSettings.Instance.flickFriction;
            centerPos = CameraSettings.Instance.centerPos;
            rotationAxis = CameraSettings.Instance.rotationAxis;
        }
    }

    void Start ()
    {
       
        
	}

	void Update ()
    {

	}
    void FixedUpdate()
    {
        transform.RotateAround(centerPos, rotationAxis, rotationSpeed * Time.fixedDeltaTime);

        // The speed moves toward zero by flickFriction per second, and anything within ±1 snaps to
        // zero. At a speed of 100 with friction 500 and a fixed step of 0.02, each step removes
        // 10, so the spin stops after 10 steps.
        if (rotationSpeed > 1.0f)
        {
            rotationSpeed -= Time.fixedDeltaTime * flickFriction;
            rotationSpeed = Mathf.Max(rotationSpeed, 0.0f);
        }
        else if (rotationSpeed < -1.0f)
        {
            rotationSpeed += Time.fixedDeltaTime * flickFriction;
            rotationSpeed = Mathf.Min(rotationSpeed, 0.0f);
        }
        else
        {
            rotationSpeed = 0.0f;
        }
    }

    void OnEnable()
    {
        // Handlers are added on each enable and removed in OnDisable; the removal is skipped when
        // TouchManager.Instance is null.
        TouchManager.Instance.Drag += OnSwipe;
        TouchManager.Instance.TouchStart += OnTouchStart;
        TouchManager.Instance.TouchEnd += OnTouchEnd;
        TouchManager.Instance.FlickStart += OnFlickStart;
        TouchManager.Instance.FlickComplete += OnFlickComplete;
    }

    void OnDisable()
    {
		if( TouchManager.Instance != null )
		{
	        TouchManager.Instance.Drag -= OnSwipe;
	        TouchManager.Instance.TouchStart -= OnTouchStart;
	        TouchManager.Instance.TouchEnd -= OnTouchEnd;
	        TouchManager.Instance.FlickStart -= OnFlickStart;
	        TouchManager.Instance.FlickComplete -= OnFlickComplete;
		}
    }

    void OnTouchStart(object sender, CustomInputEventArgs e)
    {
        rotationSpeed = 0.0f;
    }

    void OnTouchEnd(object sender, CustomInputEventArgs e)
    {
       
    }

    void OnSwipe(object sender, CustomInputEventArgs e)
    {
        // Drags do not rotate the camera while timeScale is 0.
        if( Time.timeScale > 0.0f )
		    transform.RotateAround( centerPos, rotationAxis, e.Input.DeltaPosition.x * swipeRotationAngle );
    }

    void OnFlickStart(object sender, FlickEventArgs e)
    {
        
    }

    void OnFlickComplete(object sender, FlickEventArgs e)
    {
        // A flick of 300 units in 0.2 seconds with flickRotationAngle 0.1 gives a speed of 150.
        rotationSpeed = e.MovedDistance.x / e.ElapsedTime * flickRotationAngle;
    }
}
