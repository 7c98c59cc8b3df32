/*
 * Mutes the AudioSource on the same GameObject once at Start. It uses AudioManager's BGM or SE
 * toggle, depending on the audioType chosen for this object.
 */
using UnityEngine;

public class AudioSourceUtil : MonoBehaviour
{
    public enum AudioType
    {
        BGM,
        SE
    }

    public AudioType audioType;

    AudioSource audioSource;

    // Use this for initialization
    void Start ()
    {
        audioSource = GetComponent<AudioSource>();
        SetAudioMute();
    }
	
	// Update is called once per frame
	void Update ()
    {
	}

    void SetAudioMute()
    {
        // Objects without an AudioSource are skipped. Later changes to the toggles are not
        // followed, because this runs only from Start.
        if (audioSource)
        {
            audioSource.mute = (audioType == AudioType.BGM ? !AudioManager.Instance.BgmEnabled : !AudioManager.Instance.SeEnabled);
        }
    }
}
