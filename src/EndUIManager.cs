using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class EndUIManager : MonoBehaviour {

	public Button endButton;
	public GameObject endFinishedChecker;

	// Use this for initialization
	void Start () {
		// The button works only once the ending has finished (the checker object is active) or
		// when skipping is allowed.
		endButton.onClick.AddListener(delegate {
			if (endFinishedChecker.activeSelf || EndManager.IsSkippable) {
				GetComponent<ButtonEffect>().PlayButtonClickedEffect();
				EndManager.Instance.ToLogo();
			}
		});
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
