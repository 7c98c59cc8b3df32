using UnityEngine;

public class MissioinUIAnimationEvent : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// Animation event handlers called by name from the mission panel's animation clips.
	/// </summary>
	void OnMissionInFinished() {
		StartUIManager.Instance.EnableUI();
	}

	void OnMissionOutFinished() {
		StartUIManager.Instance.StopStartUI();
	}
}
