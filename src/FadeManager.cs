/*
 * Fades the screen out to a chosen color and back in by changing the alpha of a full-screen
 * RawImage, one fade at a time. FadeOut or FadeIn stores a duration and a single callback and
 * resets the timer. Update then advances the timer each frame and derives the alpha from elapsed
 * time over duration. A finished fade-out leaves the overlay covering the screen and runs the
 * callback one frame later through FADE_OUT_FINISHED. A finished fade-in hides the overlay and
 * runs the callback at once. The first instance to wake becomes the static Instance, and any later
 * copy destroys its own GameObject.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// フェード管理クラス
/// </summary>
public class FadeManager : MonoBehaviour
{
    // フェード開始状態
    enum STATE
    {
        /// <summary>
        /// Start and a completed fade-in both return here, and Update does nothing while in this
        /// state.
        /// </summary>
        DEFAULT = 0,    // 開始前
        FADE_IN,        // フェードイン中
        FADE_OUT,       // フェードアウト中
        FADE_OUT_FINISHED, // フェードアウト終了
        /// <summary>
        /// Holds the screen covered after a fade-out until the next FadeIn or FadeOut call changes
        /// the state.
        /// </summary>
        FADED,          // フェード終了
        /// <summary>
        /// NUM counts the states above and is never assigned as a state in this class.
        /// </summary>
        NUM,
    };

    // フェードイン・フェードアウト終了時に呼ばれる関数の型
    public delegate void FadeFinishedDelegate();

    // 画像
    public RawImage rawImage = null;
    // 実体
    public static FadeManager Instance
    {
        get;
        private set;
    }
    // フェードイン・フェードアウト終了時に呼ばれる関数
    private FadeFinishedDelegate onFadeFinishedFuncs = null;

    // フェード開始状態
    private STATE state;
    // 処理時間をカウント
    private float fadeTimer = 0;
    /// <summary>
    /// Every FadeOut or FadeIn call overwrites this, so the value of 1 only matters before the
    /// first fade.
    /// </summary>
    private float fadeDuration = 1;

    // 実体を1つだけにします
    void Awake()
    {
        // Awake runs on every copy before Start, so only the first copy to wake keeps Instance.
        if (Instance != null)
        {
            Destroy(gameObject);
            return;
        }
        Instance = this;
    }

    // Use this for initialization
    void Start()
    {
        // 画像を非表示に
        rawImage.gameObject.SetActive(false);

        state = STATE.DEFAULT;
        fadeTimer = 0;
    }

    // Update is called once per frame
    void Update()
    {
        if (state == STATE.FADE_IN || state == STATE.FADE_OUT)
        {
            // The timer value from before this frame's increment lets the fade-in recognize its
            // first frame, where it is still 0.
            float prevFadeTimer = fadeTimer;

            // dt足して行く
            fadeTimer += Time.deltaTime;

            // Fadeoutするよ
            if (state == STATE.FADE_OUT)
            {
                // This check keeps the division away from a zero duration, and the timer test
                // below still ends such a fade on its first frame. Alpha reaches 1 at 90% of the
                // duration: with a duration of 1 and a timer of 0.45, 0.45 / 0.9 gives 0.5, and
                // Min caps the result at 1.
                if (fadeDuration > 0.0f)
                {
                    // アルファ値をちょっと進める
                    rawImage.color = new Color(rawImage.color.r, rawImage.color.g, rawImage.color.b, Mathf.Min(fadeTimer / (fadeDuration * 0.9f), 1));
                }

                // Here only the state changes; the callback runs on the next Update through
                // FADE_OUT_FINISHED.
                if (fadeTimer >= fadeDuration) // 設定した時間を処理時間が超えたら
                {
                    state = STATE.FADE_OUT_FINISHED;
                }
            }
            // FadeInするよ
            else if (state == STATE.FADE_IN)
            {
                if (fadeDuration > 0.0f)
                {
                    // On the first frame the alpha is forced to fully opaque. Later frames fall
                    // linearly: a duration of 2 and a timer of 0.5 give 1 - 0.25 = 0.75, and Max
                    // stops the value at 0.
                    if (prevFadeTimer == 0.0f)
                    {
                        // 初期値は完全に不透明
                        rawImage.color = new Color(rawImage.color.r, rawImage.color.g, rawImage.color.b, 1.0f);
                    }
                    else
                    {
                        // アルファ値をちょっと進める
                        rawImage.color = new Color(rawImage.color.r, rawImage.color.g, rawImage.color.b, Mathf.Max(1 - fadeTimer / fadeDuration, 0));
                    }
                }

                if (fadeTimer >= fadeDuration) // 設定した時間を処理時間が超えたら
                {
                    rawImage.gameObject.SetActive(false);
                    // The state is set before the callback so that a FadeIn or FadeOut started
                    // inside the callback keeps its new state.
                    state = STATE.DEFAULT;

                    if (onFadeFinishedFuncs != null)
                    {
                        onFadeFinishedFuncs();
                    }
                }
            }
        }
        else if (state == STATE.FADE_OUT_FINISHED)
        {
            // The state moves to FADED before the callback runs, so a fade started from the
            // callback is not overwritten.
            state = STATE.FADED;

            if (onFadeFinishedFuncs != null)
            {
                onFadeFinishedFuncs(); // 関数をコール
            }
        }
    }

    // フェードアウトをスタート
    public void FadeOut(float duration, Color color, FadeFinishedDelegate onFadeFinished = null)
    {
        // The overlay is shown with zero alpha in the new color, so the fade starts from fully
        // transparent.
        rawImage.gameObject.SetActive(true);

        // 指定色で透明にしておく
        rawImage.color = new Color(color.r, color.g, color.b, 0);
        // 状態をフェードアウトにします
        state = STATE.FADE_OUT;
        // カウンター初期化
        fadeTimer = 0;
        // フェード時間を保存
        fadeDuration = duration;

        // フェードアウト完了時に呼ぶ関数
        onFadeFinishedFuncs = onFadeFinished;
    }

    // フェードインをスタート
    public void FadeIn(float duration, FadeFinishedDelegate onFadeFinished = null)
    {
        // 状態をフェードインにします
        state = STATE.FADE_IN;

        // カウンター初期化
        fadeTimer = 0;
        // フェード時間を保存
        fadeDuration = duration;

        // フェードイン完了時に呼ぶ関数
        onFadeFinishedFuncs = onFadeFinished;
    }
}
