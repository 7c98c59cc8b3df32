/*
 * Plays background music and sound effects through two AudioSources and keeps their mute state in
 * line with the BGM and SE toggles. Awake makes the first instance the shared Instance and
 * destroys the GameObject of any later copy. StartBGM queues the intro ahead of the main clip.
 * FadeOutBGM records a start time, and Update turns that time into a falling volume each frame.
 * The SE methods re-apply the SE mute just before each one-shot.
 */
using UnityEngine;

public class AudioManager : MonoBehaviour
{
    public static AudioManager Instance { get; private set; }

    [Tooltip("BGM のイントロ部")]
    public AudioClip intro;
    [Tooltip("BGM のループ再生部")]
    public AudioClip bgm;
	[Tooltip("ボタンクリック時の共通音")]
	public AudioClip commonButtonClicked;
    [Tooltip("BGM 用 AudioSource")]
    public AudioSource bgmAudioSource;
    [Tooltip("SE 用 AudioSource")]
    public AudioSource seAudioSource;

    private bool bgmFadingOut;
    private float bgmFadeOutStartTime;
    private float bgmFadeOutDuration;

    private bool bgmEnabled;
    public bool BgmEnabled
    {
        get
        {
            return bgmEnabled;
        }

        set
        {
            bgmEnabled = value;
            // The setter mutes the source at once, so toggling takes effect on music that is
            // already playing.
            bgmAudioSource.mute = !bgmEnabled;
        }
    }

    private bool seEnabled;
    public bool SeEnabled
    {
        get
        {
            return seEnabled;
        }

        set
        {
            seEnabled = value;
            seAudioSource.mute = !seEnabled;
        }
    }

    // Use this for initialization
    void Awake()
    {
        if (Instance != null)
        {
            Destroy(gameObject);
            return;
        }

        Instance = this;
    }

    // Use this for initialization
    void Start ()
    {
    }

    // Update is called once per frame
    void Update ()
    {
        if (bgmFadingOut)
        {
            // Volume falls linearly from 1 to 0 over bgmFadeOutDuration and then holds at 0. For
            // example, with a duration of 2, one second in gives 1 - 0.5 = 0.5. The flag stays set
            // until StartBGM clears it.
            bgmAudioSource.volume = 1.0f - Mathf.Min((Time.time - bgmFadeOutStartTime) / bgmFadeOutDuration, 1.0f);
        }
    }

    public void StartBGM(bool withIntro = true)
    {
        // Clearing the fade flag and restoring full volume first cancels any fade in progress,
        // which would otherwise keep overwriting the volume.
        bgmFadingOut = false;
        bgmAudioSource.volume = 1.0f;

        bgmAudioSource.clip = bgm;
        if (withIntro)
        {
            bgmAudioSource.PlayOneShot(intro);
            // The intro plays at once as a one-shot, and the main clip is scheduled on the DSP
            // clock to start when the intro's length has elapsed, so the two join without a gap.
            bgmAudioSource.PlayScheduled(AudioSettings.dspTime + intro.length);
        }
        else
        {
            bgmAudioSource.Play();
        }

    }

    public void StopBGM()
    {
        bgmAudioSource.Stop();
    }

    public void FadeOutBGM(float duration)
    {
        bgmFadeOutDuration = duration;
        bgmFadeOutStartTime = Time.time;
        bgmFadingOut = true;
    }

    public bool isPlayingBGM()
    {
        return bgmAudioSource.isPlaying;
    }

    public void PlaySE(AudioClip audioClip, AudioSource audioSource = null)
    {
        if (audioSource == null)
        {
            audioSource = seAudioSource;
        }

        // The mute is applied to whichever source is used, including one supplied by the caller,
        // so turning SE off silences that source too.
        audioSource.mute = !SeEnabled;
        audioSource.PlayOneShot(audioClip);
    }

    public void PlayCommonButtonClickedSE()
    {
        seAudioSource.mute = !SeEnabled;
        seAudioSource.PlayOneShot(commonButtonClicked);
    }
}
