/*
 * Turns touches into taps on the world. While the component is enabled, it listens to
 * TouchManager's TouchStart and casts a ray from the main camera through the touch point. The hit
 * then either tells the animal it was touched or plays a sound for a tree.
 */
using UnityEngine;

public class PlayerTouch : MonoBehaviour {

	[Tooltip("木を触った時のサウンド")]
	public AudioClip touchTreeAC;

	private int raycastMask;
	private int animalLayer;
	private int treeLayer;

	private AudioSource audioSource;

	private float camRayLength = 1000f;

	void Awake(){
		// The mask limits the ray to both layers. The layer indices are compared against the layer
		// of whatever was hit.
		raycastMask = LayerMask.GetMask( new string[]{ "Animal", "Tree" } );
		animalLayer = LayerMask.NameToLayer ("Animal");
		treeLayer = LayerMask.NameToLayer ("Tree");

		audioSource = GetComponent<AudioSource> ();
	}

	void Start () {
	}

	void Update () {

	}

	void OnEnable(){
		TouchManager.Instance.TouchStart += OnTouchStart;
		TouchManager.Instance.TouchEnd += OnTouchEnd;
	}

	void OnDisable(){
		if (TouchManager.Instance != null) {
			TouchManager.Instance.TouchStart -= OnTouchStart;
			TouchManager.Instance.TouchEnd -= OnTouchEnd;
		}
	}

	void OnTouchStart(object sender, CustomInputEventArgs e) {
		// Touches are ignored while time is frozen, as during a pause, or while an ad is on
		// screen.
		if (Time.timeScale == 0.0f) {
			return;
		}

		// 広告表示中ならば処理なし
		if (UnityEngine.Advertisements.Advertisement.isShowing == true) {
			return;
		}

		Ray camRay = Camera.main.ScreenPointToRay(e.Input.ScreenPosition);
		RaycastHit hit;
		if(Physics.Raycast(camRay, out hit, camRayLength, raycastMask))
		{
			if (hit.collider.gameObject.layer == animalLayer) {
				hit.collider.gameObject.GetComponentInParent<AnimalController> ().Touched ();
			} 
			else if (hit.collider.gameObject.layer == treeLayer) {
				if (audioSource && touchTreeAC) {
					AudioManager.Instance.PlaySE (touchTreeAC, audioSource);
				}
			}
		}
	}

	void OnTouchEnd(object sender, CustomInputEventArgs e) {

	}
}
