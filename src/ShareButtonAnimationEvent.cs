using UnityEngine;

/// <summary>
/// Receives animation events on the share button and forwards them to MenuUIManager.
/// </summary>
public class ShareButtonAnimationEvent : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}

	void ShareButtonEnable() { MenuUIManager.Instance.ShareButtonEnable(); }
	void ShareButtonDisable() { MenuUIManager.Instance.ShareButtonDisable(); }
}
