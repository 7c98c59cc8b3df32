/*
 * Runs the mission screen shown before play. PlayStartUI switches on the mission animator, plays
 * MissionIn and keeps a callback. EnableUI makes the start button live, and a click disables it
 * again and plays MissionOut. StopStartUI then runs the callback and switches the animator off.
 * SetCats and SetClearScore fill in the cats and the target score.
 */
using UnityEngine;
using UnityEngine.UI;

public class StartUIManager : MonoBehaviour {
	// Delegate
	public delegate void StartUIFinishedDelegate();

	// シングルトン化
	public static StartUIManager Instance { get; private set; }
    
    // ミッション
    public GameObject missionObject;

	// ボタン
	public GameObject startButton;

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
    // クリアスコア
    public GameObject[] clearScoreObjects = new GameObject[maxClearScoreDigits];
	/// <summary>
	/// Indexed by the digit value, 0 to 9.
	/// </summary>
	public Sprite[] numberSprites = new Sprite[10];

	// キャット最大数
	const int maxCatTypes = 6;
	// クリアスコアの最大桁数
	const int maxClearScoreDigits = 3;

	// StartUIFinishedDelegate
	StartUIFinishedDelegate onStartUIFinishedFuncs;

	// ミッションアニメータ
	Animator missionAnimator;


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
        missionAnimator = missionObject.GetComponent<Animator>();

		// ボタンの押下処理登録
		Button button = startButton.GetComponent<Button>();
		button.onClick.AddListener (() => {
			StartButtonClicked ();
		});
	}

	// 更新
	void Update () {
	}

	public void PlayStartUI(StartUIFinishedDelegate onStartUIFinishedFuncs=null) {
        // ミッションアニメータon
        missionAnimator.enabled = true;
        // ミッションイン
		missionAnimator.SetTrigger ("MissionIn");

		// A null argument drops any earlier callback, so StopStartUI then calls nothing.
		this.onStartUIFinishedFuncs = onStartUIFinishedFuncs;
	}

	public void EnableUI() {
		SetButtonComponentEnabled (startButton, true);
	}

	public void StartButtonClicked() {
		// Disabling the Button stops further clicks until EnableUI runs again.
		SetButtonComponentEnabled (startButton, false);
		missionAnimator.SetTrigger ("MissionOut");
	}

	/// <summary>
	/// The stored callback is not cleared after it runs, so a second call runs it again.
	/// </summary>
	public void StopStartUI() {
		if (onStartUIFinishedFuncs != null) {
			onStartUIFinishedFuncs();
		}
		// Turned off after the callback. PlayStartUI turns it back on before setting its trigger.
		missionAnimator.enabled = false;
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
		// Only 1 to 6 names map to an image array and a root. A missing sprite is logged and
		// skipped, which leaves the last slot of that layout empty while the layout is still
		// shown.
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
    
	// クリアスコア設定
	public void SetClearScore(int clearScore) {
		// すべて非表示に
		for (int i = 0; i < clearScoreObjects.Length; i++) {
			clearScoreObjects [i].SetActive (false);
		}
		// 数字設定
		int offsetIndex = 0;
		bool first = true;
		// Digits go lowest first, and the first pass always runs. 120 fills slots with 0, 2, 1,
		// and 0 fills one slot with 0. Slots beyond the digits stay hidden, and three slots hold
		// up to 999.
		for (int tmp=clearScore;first || tmp>0;first=false,tmp /= 10) {
			Image img = clearScoreObjects [offsetIndex].GetComponent<Image> ();
			img.overrideSprite = numberSprites [tmp % 10];
			clearScoreObjects [offsetIndex].SetActive (true);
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
		// Each component is changed only if present. Turning off the Animator stops the button's
		// animation along with its clicks.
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
