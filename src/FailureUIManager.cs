/*
 * Runs the failure screen. It fires animator triggers for the failure banners and the choice menu,
 * fills images for the cats, stage, level and two scores, and forwards retry, quit and share
 * presses to callbacks. Start attaches one listener per button, and each listener calls the
 * matching public Clicked method. That method invokes whichever delegate SetButtonDelegate last
 * stored, so a press before that call does nothing. SetCats picks an image set and a root object
 * by the number of names, from one to six. Score digits are placed from the least significant up.
 * The first instance to wake becomes the static Instance, and later copies destroy themselves.
 */
using UnityEngine;
using UnityEngine.UI;

public class FailureUIManager : MonoBehaviour
{
    /// <summary>
    /// There are six cat layouts, cat1 to cat6. Each field's initializer gives it as many Image
    /// slots as its number.
    /// </summary>
    private const int maxCatTypes = 6;
    /// <summary>
    /// Each score is drawn with up to this many digit slots.
    /// </summary>
    private const int maxScoreDigits = 3;
    private const int maxStages = 10;
    private const int maxLevels = 5;

    // 失敗UIアニメーター
    public Animator failureAnimator;
    // 選択肢UIアニメーター
    public Animator choiceAnimator;
    // リトライボタン
    public GameObject retryButton;
    // やめるボタン
    public GameObject quitButton;
    // シェアボタン
    public GameObject shareButton;
    // ネコ1
    public GameObject cat1ImageRoot;
    // ネコ2
    public GameObject cat2ImageRoot;
    // ネコ3
    public GameObject cat3ImageRoot;
    // ネコ4
    public GameObject cat4ImageRoot;
    // ネコ5
    public GameObject cat5ImageRoot;
    // ネコ6
    public GameObject cat6ImageRoot;
    // ステージ画像
    public Image stageImage = null;
    // レベル画像
    public Image levelImage = null;
    // ネコ絵柄
    public Sprite[] catSprites;

    // ネコ1画像
    public Image[] cat1Images = new Image[1];
    // ネコ2画像
    public Image[] cat2Images = new Image[2];
    // ネコ3画像
    public Image[] cat3Images = new Image[3];
    // ネコ4画像
    public Image[] cat4Images = new Image[4];
    // ネコ5画像
    public Image[] cat5Images = new Image[5];
    // ネコ6画像
    public Image[] cat6Images = new Image[6];
    // 失敗スコア各桁画像
    public GameObject[] currentScoreObjects = new GameObject[maxScoreDigits];
    // 最高スコア各桁画像
    public GameObject[] clearScoreObjects = new GameObject[maxScoreDigits];
    // 数字画像
    public Sprite[] numberSprites = new Sprite[10];
    // ステージ絵柄
    public Sprite[] stageSprites = new Sprite[maxStages];
    // レベル絵柄
    public Sprite[] levelSprites = new Sprite[maxLevels];

    // リトライボタンが押されたときに呼ばれる関数の型
    public delegate void RetryClickedDelegate();
    // 終了ボタンが押されたときに呼ばれる関数の型
    public delegate void QuitClickedDelegate();
    // シェアボタンが押されたときに呼ばれる関数の型
    public delegate void ShareClickedDelegate();

    // 実体
    public static FailureUIManager Instance
    {
        get;
        private set;
    }

    // リトライボタンが押されたときに呼ばれる関数
    private RetryClickedDelegate retryClickedFuncs = null;
    // 終了ボタンが押されたときに呼ばれる関数
    private QuitClickedDelegate quitClickedFuncs = null;
    // シェアボタンが押されたときに呼ばれる関数
    private ShareClickedDelegate shareClickedFuncs = null;

    // 実体を1つだけにします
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
    void Start()
    {
        // ボタン押下時のデリゲート設定
        var button = retryButton.GetComponent<Button>();
        // The listeners defer to the public methods, which read the delegate at press time, so
        // SetButtonDelegate works whether it is called before or after Start.
        button.onClick.AddListener(() =>
        {
            RetryClicked();
        });

        button = quitButton.GetComponent<Button>();
        button.onClick.AddListener(() =>
        {
            QuitClicked();
        });

        button = shareButton.GetComponent<Button>();
        button.onClick.AddListener(() =>
        {
            ShareClicked();
        });
    }

    // Update is called once per frame
    void Update()
    {
    }

    // ボタン押下時のデリゲート設定
    public void SetButtonDelegate(RetryClickedDelegate onRetryClicked, QuitClickedDelegate onQuitClicked, ShareClickedDelegate onShareClicked)
    {
        // Passing null for any of these makes the matching button press do nothing.
        retryClickedFuncs = onRetryClicked;
        quitClickedFuncs = onQuitClicked;
        shareClickedFuncs = onShareClicked;
    }

    // 失敗 01 UI再生
    public void PlayFailure01UI()
    {
        failureAnimator.SetTrigger("FailureSeaIn");
    }

    // 失敗 01 UI早送り
    public void FastforwardFailure01UI()
    {
        // Both fast-forward methods fire the same FailureIdle trigger to skip to the idle state.
        failureAnimator.SetTrigger("FailureIdle");
    }

    // 失敗 02 UI再生
    public void PlayFailure02UI()
    {
        failureAnimator.SetTrigger("FailureMissIn");
    }

    // 失敗 02 UI早送り
    public void FastforwardFailure02UI()
    {
        failureAnimator.SetTrigger("FailureIdle");
    }

    // 失敗UI停止
    public void StopFailureUI()
    {
        failureAnimator.SetTrigger("FailureOut");
    }

    // 選択肢UI再生
    public void PlayChoiceUI()
    {
        choiceAnimator.SetTrigger("ChoiceIn");
    }

    // ボタンを有効にする
    public void EnableButtons()
    {
        // Only the Button and Animator components are toggled; the button objects stay active and
        // visible.
        SetButtonComponentEnabled(retryButton, true);
        SetButtonComponentEnabled(quitButton, true);
        SetButtonComponentEnabled(shareButton, true);
    }

    // ボタンを無効にする
    public void DisableButtons()
    {
        SetButtonComponentEnabled(retryButton, false);
        SetButtonComponentEnabled(quitButton, false);
        SetButtonComponentEnabled(shareButton, false);
    }

    // 選択肢UI停止
    public void StopChoiceUI()
    {
        choiceAnimator.SetTrigger("ChoiceOut");
    }

    // リトライボタンが押されたとき
    public void RetryClicked()
    {
        if (retryClickedFuncs != null)
        {
            retryClickedFuncs(); // 関数をコール
        }
    }

    // 終了ボタンが押されたとき
    public void QuitClicked()
    {
        if (quitClickedFuncs != null)
        {
            quitClickedFuncs(); // 関数をコール
        }
    }

    // シェアボタンが押されたとき
    public void ShareClicked()
    {
        if (shareClickedFuncs != null)
        {
            shareClickedFuncs(); // 関数をコール
        }
    }

    // ネコ画像を設定します
    public void SetCats(string[] catNames)
    {
        // 全てのネコ画像をリセット
        for (var i = 1; i <= maxCatTypes; i++)
        {
            // 猫の数に対応する画像配列を取得
            var images = GetCatImageArray(i);
            // All six layouts are reset so that sprites from an earlier call with a different cat
            // count do not remain.
            for (var spriteIndex = 0; spriteIndex < images.Length; spriteIndex++)
            {
                // スプライト未設定
                images[spriteIndex].overrideSprite = null;
            }

            // ルート設定を非表示に
            var root = GetCatImageRoot(i);
            root.SetActive(false);
        }

        // 猫の数に対応する画像配列を取得
        var catImages = GetCatImageArray(catNames.Length);

        // imageIndex advances only for names whose sprite is found, which packs found cats toward
        // the front. For example, names A, X, B with X missing fill slots 0 and 1 of the three-cat
        // layout and leave slot 2 empty.
        var imageIndex = 0;
        for (int nameIndex = 0; nameIndex < catNames.Length; nameIndex++)
        {
            // ネコの絵柄探索
            Sprite catSprite = null;
            for (var spriteIndex = 0; spriteIndex < catSprites.Length; spriteIndex++)
            {
                // 指定した絵柄と同じか
                if (catSprites[spriteIndex].name == catNames[nameIndex])
                {
                    catSprite = catSprites[spriteIndex];
                    break;
                }
            }

            if (catSprite == null)
            {
                Debug.LogError("catSprite " + catNames[nameIndex] + " was not found");
                // An unknown name is logged and skipped, and the remaining names are still
                // processed.
                continue;
            }

            // ネコの絵柄上書き
            catImages[imageIndex].overrideSprite = catSprite;

            imageIndex++;
        }

        // 必要なネコの数のルートを表示
        var actualRoot = GetCatImageRoot(catNames.Length);
        // The layout root is chosen by the number of names passed in, not by how many sprites were
        // found.
        actualRoot.SetActive(true);
    }

    // ステージ画像を設定します
    public void SetStage(int stage)
    {
        // 0はじまりに変換
        var stageIndex = stage - 1;

        // ステージ絵柄上書き
        stageImage.overrideSprite = stageSprites[stageIndex];
    }

    // レベル画像を設定します
    public void SetLevel(int level)
    {
        // 0はじまりに変換
        var levelIndex = level - 1;

        // レベル絵柄上書き
        levelImage.overrideSprite = levelSprites[levelIndex];
    }

    // スコア画像を設定します
    public void SetScoreImages(int currentScore, int clearScore)
    {
        // Each score is passed twice: one copy sets how many digit slots are used, and the other
        // supplies the digits.
        SetScoreImages(currentScore, currentScore, currentScoreObjects);
        SetScoreImages(clearScore, clearScore, clearScoreObjects);
    }

    // スコア画像を1つ分設定します
    private void SetScoreImages(int score, int baseScore, GameObject[] scoreObjects)
    {
        // 全て非表示に
        for (var objectIndex = 0; objectIndex < scoreObjects.Length; objectIndex++)
        {
            // Hiding every slot first stops digits from a longer earlier score from showing.
            scoreObjects[objectIndex].SetActive(false);
        }

        var digitCount = 0;
        // Digits run from least significant up; for example, 205 fills slots 0, 1 and 2 with 5, 0
        // and 2. At least one slot is always drawn, so 0 shows as "0".
        for (var digitFirst = true; digitFirst || baseScore > 0; baseScore /= 10)
        {
            var image = scoreObjects[digitCount].GetComponent<Image>();

            if (digitFirst || score > 0)
            {
                // 見せる
                image.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);

                // 数字の画像を取得
                image.overrideSprite = numberSprites[score % 10];
            }
            else
            {
                // 隠す
                image.color = new Color(1.0f, 1.0f, 1.0f, 0.0f);

                // 数字の画像を取得
                image.overrideSprite = null;
            }

            // A slot is activated only when a digit pass reaches it, so a two-digit score leaves
            // the third slot hidden.
            scoreObjects[digitCount].SetActive(true);

            digitCount++;

            digitFirst = false;
            score /= 10;
        }
    }

    // 猫の数に対応するImage配列を返す
    private Image[] GetCatImageArray(int numCats)
    {
        // Counts outside 1 to 6 return null, including 0 for an empty name array.
        switch (numCats)
        {
            case 1: return cat1Images;
            case 2: return cat2Images;
            case 3: return cat3Images;
            case 4: return cat4Images;
            case 5: return cat5Images;
            case 6: return cat6Images;
        }

        return null;
    }

    // 猫の数に対応するルート
    private GameObject GetCatImageRoot(int numCats)
    {
        // Uses the same count-to-layout mapping as GetCatImageArray, so the roots and image arrays
        // stay paired.
        switch (numCats)
        {
            case 1: return cat1ImageRoot;
            case 2: return cat2ImageRoot;
            case 3: return cat3ImageRoot;
            case 4: return cat4ImageRoot;
            case 5: return cat5ImageRoot;
            case 6: return cat6ImageRoot;
        }

        return null;
    }

    // UIコンポーネントの有効/無効を切り替え
    private void SetButtonComponentEnabled(GameObject buttonObject, bool enabled)
    {
        // ボタンコンポーネント有効/無効切り替え 
        var button = buttonObject.GetComponent<Button>();
        // A missing Unity component tests as false, so an object without that component is skipped
        // rather than failing.
        if (button)
        {
            button.enabled = enabled;
        }

        // アニメーターコンポーネント有効/無効切り替え 
        var animator = buttonObject.GetComponent<Animator>();
        if (animator)
        {
            animator.enabled = enabled;
        }
    }
}
