/*
 * Drives the pause panel as a step cycle. Pause() in PLAY leads through TO_PAUSE, which plays the
 * StopIn animation, to PAUSE after 0.2 seconds, where time freezes. Resume() in PAUSE leads
 * through TO_PLAY, which restores time and plays StopOut, back to PLAY after 0.2 seconds. SetCats
 * and SetScoreImages fill in the panel's cats and digits.
 */
using UnityEngine;
using UnityEngine.UI;

public class PauseUIManager : MonoBehaviour {
	private enum STEP {
		NONE = -1,

		PLAY,
		TO_PAUSE,
		PAUSE,
		TO_PLAY,

		NUM,
	}

	// シングルトン化
	public static PauseUIManager Instance { get; private set; }

    // ボタン
    public Button resumeButton;

	// キャット画像
	public GameObject cat1ImageRoot;
	public GameObject cat2ImageRoot;
	public GameObject cat3ImageRoot;
	public GameObject cat4ImageRoot;
	public GameObject cat5ImageRoot;
	public GameObject cat6ImageRoot;
	/// <summary>
	/// Array N belongs to the root for N cats. SetCats clears every slot of all six arrays, so none
	/// may be left unassigned.
	/// </summary>
	public Image[] cat1Images = new Image[1];
	public Image[] cat2Images = new Image[2];
	public Image[] cat3Images = new Image[3];
	public Image[] cat4Images = new Image[4];
	public Image[] cat5Images = new Image[5];
	public Image[] cat6Images = new Image[6];
	public Sprite[] catSprites;

	// スコア数字画像
	public GameObject[] currentScoreObjects = new GameObject[maxScoreDigits];
	public GameObject[] clearScoreObjects = new GameObject[maxScoreDigits];
	public Sprite[] numberSprites = new Sprite[10];

	// キャット最大数
	const int maxCatTypes = 6;
	// スコアの最大桁数
	const int maxScoreDigits = 3;

	// ステップ
	private STEP step;
	private STEP nextStep;
	private Animator animator;
	private float stepTimer;

	private CanvasGroup canvasGroup;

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
		animator = GetComponent<Animator>();

		step = STEP.NONE;
		nextStep = STEP.PLAY;
		stepTimer = 0.0f;

		// 再開ボタン
		resumeButton.enabled = false;

		canvasGroup = GetComponent<CanvasGroup>();
		canvasGroup.interactable = false;
		canvasGroup.blocksRaycasts = false;
	}

	// 更新
	void Update () {
		// タイマー
		stepTimer += Time.deltaTime;

		// ステップ処理
		switch (step) {
		case STEP.PLAY:
			break;
		case STEP.TO_PAUSE:
			// Uses scaled deltaTime, which still advances here because timeScale is only set to 0
			// on entering PAUSE.
			if (stepTimer > 0.2f) {
				nextStep = STEP.PAUSE;
			}
			break;
		case STEP.PAUSE:
			break;
		case STEP.TO_PLAY:
			if (stepTimer > 0.2f) {
				nextStep = STEP.PLAY;
			}
			break;
		}

		// ステップ変更
		if (nextStep != STEP.NONE) {
			// ステップ終了処理
			switch (step) {
			case STEP.PLAY:
				break;
			case STEP.TO_PAUSE:
				break;
			case STEP.PAUSE:
				break;
			case STEP.TO_PLAY:
				break;
			}

			step = nextStep;
			nextStep = STEP.NONE;
			stepTimer = 0.0f;

			// ステップ開始処理
			switch (step) {
			case STEP.PLAY:
				break;
			case STEP.TO_PAUSE:
				animator.SetTrigger("StopIn");
				break;
			case STEP.PAUSE:
				// From here Time.deltaTime is 0, so stepTimer stops. PAUSE needs no timer and
				// waits for Resume.
				Time.timeScale = 0.0f;
				break;
			case STEP.TO_PLAY:
				// Restored before the wait, because otherwise scaled deltaTime would stay 0 and
				// TO_PLAY's 0.2 seconds would never pass.
				Time.timeScale = 1.0f;
				animator.SetTrigger("StopOut");
				break;
			}
		}
	}

	// ポーズ開始
	public void Pause() {
		// Calls during a transition or while paused are ignored. The panel becomes clickable at
		// once, before the StopIn animation ends.
		if (step == STEP.PLAY) {
			nextStep = STEP.TO_PAUSE;

			resumeButton.enabled = true;
			canvasGroup.interactable = true;
			canvasGroup.blocksRaycasts = true;
		}
	}

	// ポーズ終了
	public void Resume() {
		if (step == STEP.PAUSE) {
			nextStep = STEP.TO_PLAY;

			resumeButton.enabled = false;
			canvasGroup.interactable = false;
			canvasGroup.blocksRaycasts = false;
		}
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
		// catNames must hold 1 to 6 names, since only those counts map to an image array and a
		// root.
		for (int i = 0; i < catNames.Length; i++) {
			// 対応する画像がなければ次へ
			Sprite catSprite = null;
			for (int j = 0; j < catSprites.Length; j++) {
				if (catSprites [j].name == catNames [i]) {
					catSprite = catSprites [j];
					break;
				}
			}
			// A name with no sprite is skipped without advancing imageIndex. For A, X, B with no
			// sprite X, A and B fill the first two of three slots and the third stays empty, while
			// the three-cat root is still shown.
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

    // スコア設定
    public void SetScoreImages(int currentScore, int clearScore) {
        SetScoreImages(clearScore, clearScore, clearScoreObjects);
    }
    private void SetScoreImages(int score, int baseScore, GameObject[] scoreObjects) {
		// すべて非表示に
		for (int i = 0; i < scoreObjects.Length; i++) {
			scoreObjects [i].SetActive (false);
		}

		// 数字設定
		int offsetIndex = 0;
		// Runs once per digit of baseScore and at least once, so 0 still shows a single 0. Three
		// slots hold up to 999.
		for (bool first=true;first || baseScore > 0;first=false,score /= 10, baseScore /= 10) {
			Image img = scoreObjects [offsetIndex].GetComponent<Image> ();
			// Slots past score's own digits but within baseScore's stay active yet transparent:
			// score 5 with baseScore 120 shows 5, then two blank slots.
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
}
