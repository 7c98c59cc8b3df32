using UnityEngine;

public class ButtonEffect : MonoBehaviour
{
    // Use this for initialization
    void Start ()
    {
	}
	
	// Update is called once per frame
	void Update ()
    {
	}

    /// <summary>
    /// Meant to be wired to a button's click event; it plays the shared visual effect and the
    /// shared sound.
    /// </summary>
    public void PlayButtonClickedEffect()
    {
        TouchEffectManager.Instance.PlayCommonButtonClickedEffect();
        AudioManager.Instance.PlayCommonButtonClickedSE();
    }
}
