/*
 * Drives the stage-clear screen. One animator slides the success panel in and out, and a second
 * slides the choice panel, whose next, quit, tap and share buttons forward their clicks to
 * GameManager. Callers fill in cats, stage, level and both scores. PlaySuccessUI, PlayChoiceUI and
 * the Stop calls only fire animator triggers, while EnableButtons and DisableButtons decide
 * whether taps register.
 */
using UnityEngine;
using UnityEngine.UI;

public class SuccessUIManager : MonoBehaviour {
	// シングルトン化
	public static SuccessUIManager Instance { get; private set; }

    // アニメータ
    public Animator successAnimator;
    public Animator choiceAnimator;

	// ボタン
	public GameObject nextButton;
	public GameObject quitButton;
	public GameObject tapButton;
	public GameObject shareButton;

    // スコア・ステージ・レベル画像
	public GameObject[] currentScoreObjects = new GameObject[maxScoreDigits];
	public GameObject[] clearScoreObjects = new GameObject[maxScoreDigits];
	public Sprite[] numberSprites = new Sprite[10];
	public Image stageImage;
	/// <summary>
	/// Indexed by stage − 1, so stage runs 1 to maxStages.
	/// </summary>
	public Sprite[] stageSprites = new Sprite[maxStages];
	public Image levelImage;
	/// <summary>
	/// Indexed by level − 1, so level runs 1 to maxLevels.
	/// </summary>
	public Sprite[] levelSprites = new Sprite[maxLevels];

	// キャット画像
	public GameObject cat1ImageRoot;
	public GameObject cat2ImageRoot;
	public GameObject cat3ImageRoot;
	public GameObject cat4ImageRoot;
	public GameObject cat5ImageRoot;
	public GameObject cat6ImageRoot;
	public Image[] cat1Images = new Image[1];
	public Image[] cat2Images = new Image[2];
	public Image[] cat3Images = new Image[3];
	public Image[] cat4Images = new Image[4];
	public Image[] cat5Images = new Image[5];
	public Image[] cat6Images = new Image[6];
	public Sprite[] catSprites;

	// キャット最大数
	const int maxCatTypes = 6;
	// スコアの最大桁数
	const int maxScoreDigits = 3;
	// ステージの最大数
	const int maxStages = 10;
	// レベルの最大数
	const int maxLevels = 5;

	void Awake () {
		// シングルトン化
		if (Instance != null) {
			Destroy (gameObject);
			return;
		}
		Instance = this;
	}

	// 初期化
	void Start () {
		// ボタンの押下処理登録
		Button button = nextButton.GetComponent<Button>();
		button.onClick.AddListener (() => {
			NextClicked();
			});
		button = quitButton.GetComponent<Button>();
		button.onClick.AddListener (() => {
			QuitClicked ();
			});
		button = tapButton.GetComponent<Button>();
		// The tap button advances exactly like next.
		button.onClick.AddListener (() => {
			NextClicked();
			});
		// Share isn't touched by EnableButtons or DisableButtons, so its Button keeps whatever
		// enabled state it already has.
		button = shareButton.GetComponent<Button>();
		button.onClick.AddListener (() => {
			ShareClicked();
			});
	}

	// 更新
	void Update () {
	}

	public void PlaySuccessUI() {
		successAnimator.SetTrigger ("SuccessIn");
	}
	public void StopSuccessUI(bool isEnding) {
		// isEnding picks a separate ending animation instead of the usual exit.
		successAnimator.SetTrigger (isEnding ? "SuccessEnd" : "SuccessOut");
	}
	public void PlayChoiceUI() {
		choiceAnimator.SetTrigger ("ChoiceIn");
	}
	/// <summary>
	/// Covers only the three navigation buttons; SetLevel decides which of them are active.
	/// </summary>
	public void EnableButtons() {
		SetButtonComponentEnabled (nextButton, true);
		SetButtonComponentEnabled (quitButton, true);
		SetButtonComponentEnabled (tapButton, true);
	}
	public void DisableButtons() {
		SetButtonComponentEnabled (nextButton, false);
		SetButtonComponentEnabled (quitButton, false);
		SetButtonComponentEnabled (tapButton, false);
	}
	public void StopChoiceUI(bool isEnding) {
		choiceAnimator.SetTrigger (isEnding ? "ChoiceEnd" : "ChoiceOut");
	}

	public void NextClicked() {
		// GameManager decides what comes next; this manager only forwards the click.
		GameManager.Instance.ToNext ();
	}
	public void ShareClicked() {
		GameManager.Instance.Share ();
	}
	public void QuitClicked() {
		GameManager.Instance.ToMenuInNextChoice ();
	}

	// キャット設定
	public void SetCats(string[] catNames) {
		// 非表示に
		for (int i = 1; i <= maxCatTypes; i++) {
			Image[] imgs = GetCatImageArray (i);
			for (int j = 0; j < imgs.Length; j++) {
				imgs [j].overrideSprite = null;
			}
			GameObject root = GetCatImageRoot (i);
			root.SetActive (false);
		}

		// 画像取得
		Image[] catImages = GetCatImageArray (catNames.Length);

		// キャットの数だけ設定
		int imageIndex = 0;
		// Needs 1 to 6 names. Example: for names A, X, B where no sprite is named X, A and B go in
		// the first two slots of the three-cat layout. Its third slot stays empty, and an error is
		// logged for X.
		for (int i = 0; i < catNames.Length; i++) {
			// 対応する画像がなければ次へ
			Sprite catSprite = null;
			for (int j = 0; j < catSprites.Length; j++) {
				if (catSprites [j].name == catNames [i]) {
					catSprite = catSprites [j];
					break;
				}
			}
			if (catSprite == null) {
				Debug.LogError ("catSprite " + catNames [i] + " was not found");
				continue;
			}

			catImages [imageIndex].overrideSprite = catSprite;
			imageIndex++;
		}

		// 表示
		GameObject imageRoot = GetCatImageRoot (catNames.Length);
		imageRoot.SetActive (true);
	}

	// ステージ設定
	public void SetStage (int stage) {
		// Stage 1 reads stageSprites[0]; stage 0 or anything above maxStages falls outside the
		// array.
		int index = stage - 1;
		stageImage.overrideSprite = stageSprites [index];
	}
	// レベル設定
	public void SetLevel (int level) {
		// The last level shows a single tap button in place of next and quit.
		if (level == maxLevels) {
			nextButton.SetActive (false);
			quitButton.SetActive (false);
			tapButton.SetActive (true);
		} else {
			nextButton.SetActive (true);
			quitButton.SetActive (true);
			tapButton.SetActive (false);
		}
		int index = level - 1;
		levelImage.overrideSprite = levelSprites [index];
	}

    // スコア設定
    public void SetScoreImages(int currentScore, int clearScore) {
        // Each score is passed as its own baseScore, so every slot up to its digit count is drawn
        // opaque.
        SetScoreImages(currentScore, currentScore, currentScoreObjects);
        SetScoreImages(clearScore, clearScore, clearScoreObjects);
    }
    /// <summary>
    /// A slot is opaque while score still has digits. Where baseScore is longer, the extra slots
    /// stay active but transparent: score 5 with baseScore 120 draws 5, then two blank slots.
    /// </summary>
    private void SetScoreImages(int score, int baseScore, GameObject[] scoreObjects) {
		// すべて非表示に
		for (int i = 0; i < scoreObjects.Length; i++) {
			// Hidden first so slots beyond this score's digits disappear. Three slots hold up to
			// 999.
			scoreObjects [i].SetActive (false);
		}

		// 数字設定
		int offsetIndex = 0;
		// Digits are written lowest first: with 305, the slots show 5, 0, 3.
		for (bool first=true;first || baseScore > 0;first=false,score /= 10, baseScore /= 10) {
			Image img = scoreObjects [offsetIndex].GetComponent<Image> ();
			if (first == true || score > 0) {
				img.color = new Color(1f,1f,1f,1f);
				img.overrideSprite = numberSprites [score % 10];
			} else {
				img.color = new Color(1f,1f,1f,0f);
				img.overrideSprite = null;
			}
			scoreObjects [offsetIndex].SetActive (true);

			offsetIndex++;
		}
	}

	private Image[] GetCatImageArray(int numCats) {
		switch (numCats) {
		case 1:
			return cat1Images;
		case 2:
			return cat2Images;
		case 3:
			return cat3Images;
		case 4:
			return cat4Images;
		case 5:
			return cat5Images;
		case 6:
			return cat6Images;
		default:
			return null;
		}
	}
	private GameObject GetCatImageRoot(int numCats) {
		switch (numCats) {
		case 1:
			return cat1ImageRoot;
		case 2:
			return cat2ImageRoot;
		case 3:
			return cat3ImageRoot;
		case 4:
			return cat4ImageRoot;
		case 5:
			return cat5ImageRoot;
		case 6:
			return cat6ImageRoot;
		default:
			return null;
		}
	}

	// ボタンの有効設定
	private void SetButtonComponentEnabled(GameObject buttonObject, bool enabled) {
		// ボタン
		Button button = buttonObject.GetComponent<Button>();
		// Each component is changed only if present. Disabling the Animator freezes the button's
		// animation as well as its clicks.
		if (button) {
			button.enabled = enabled;
		}

		// アニメーター
		Animator animator = buttonObject.GetComponent<Animator>();
		if (animator) {
			animator.enabled = enabled;
		}
	}
}
