using UnityEngine;

/// <summary>
/// Receives animation events on the tap button and forwards them to MenuUIManager.
/// </summary>
public class TapAnimationEvent : MonoBehaviour
{
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void TapButtonEnable()	{ MenuUIManager.Instance.TapButtonEnable(); }
	void TapButtonDisable()	{ MenuUIManager.Instance.TapButtonDisable(); }
}
