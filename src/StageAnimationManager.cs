using UnityEngine;

public class StageAnimationManager : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    /// <summary>
    /// Called from an animation event when the unlock animation ends.
    /// </summary>
    public void OnEndUnlock()
    {
        MenuManager.Instance.ToMenuAfterUnlock();
    }
}
