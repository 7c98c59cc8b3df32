/*
 * Harvests an animal when the player touches it. While enabled, it subscribes to TouchManager's
 * start event and casts a ray from the main camera through the touch point. It calls Harvest on
 * the first hit within 100 units on the Animal layer.
 */
using UnityEngine;

public class OldPlayerTouch : MonoBehaviour
{
    int animalMask;
    float camRayLength = 100f;

    // Use this for initialization
    void Awake ()
    {
        animalMask = LayerMask.GetMask("Animal");
    }

    void Start ()
    {
	}
	
	// Update is called once per frame
	void Update ()
    {
	}

    void OnEnable()
    {
        TouchManager.Instance.TouchStart += OnTouchStart;
        TouchManager.Instance.TouchEnd += OnTouchEnd;
    }

    void OnDisable()
    {
        // Unsubscribing is skipped when TouchManager.Instance is null at the time this component
        // is disabled.
        if (TouchManager.Instance != null)
        {
            TouchManager.Instance.TouchStart -= OnTouchStart;
            TouchManager.Instance.TouchEnd -= OnTouchEnd;
        }
    }

    void OnTouchStart(object sender, CustomInputEventArgs e)
    {
        Ray camRay = Camera.main.ScreenPointToRay(e.Input.ScreenPosition);

        RaycastHit hit;
        if (Physics.Raycast(camRay, out hit, camRayLength, animalMask))
        {
            // Every collider on the Animal layer must carry an OldAnimalController, or this call
            // dereferences null.
            hit.collider.gameObject.GetComponent<OldAnimalController>().Harvest();
        }
    }

    void OnTouchEnd(object sender, CustomInputEventArgs e)
    {
    }
}
