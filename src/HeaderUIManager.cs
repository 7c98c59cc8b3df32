/*
 * Controls the in-game header bar, which shows the target cats, the current and clear scores as
 * digit sprites, and the stage and level badges. GameManager fills it when play starts and slides
 * it in and out through animator bools, while IncrementScore is called from outside for each point
 * and plays a scale or clear animation, a spawned effect and a sound. Cat layouts come as six
 * prepared roots, one per target count, and only the root that matches the name count is shown.
 */
using UnityEngine;
using UnityEngine.UI;

public class HeaderUIManager : MonoBehaviour {

	/// <summary>
	/// One prebuilt layout exists for each cat count from 1 to this value.
	/// </summary>
	private const int maxCatTypes = 6;
	private const int maxScoreDigits = 3;
	private const int maxStages = 10;
	private const int maxLevels = 5;

	public static HeaderUIManager Instance {
		get;
		private set;
	}

	public GameObject cat1ImageRoot;
	public GameObject cat2ImageRoot;
	public GameObject cat3ImageRoot;
	public GameObject cat4ImageRoot;
	public GameObject cat5ImageRoot;
	public GameObject cat6ImageRoot;

	public GameObject scoreEffect;
	public Transform scoreEffectLocator;
	public AudioClip scoreEffectSE;

	public Animator currentScoreAnimator;

	public Image stageImage;
	public Image levelImage;

	public Sprite[] catSprites;

	private int currentScore;
	private int clearScore;

	private Animator animator;

	private AudioSource audioSource;

	/// <summary>
	/// Array N belongs to catNImageRoot and holds that layout's N image slots.
	/// </summary>
	public Image[] cat1Images = new Image[1];
	public Image[] cat2Images = new Image[2];
	public Image[] cat3Images = new Image[3];
	public Image[] cat4Images = new Image[4];
	public Image[] cat5Images = new Image[5];
	public Image[] cat6Images = new Image[6];

	/// <summary>
	/// Digit slots ordered from the ones digit upward.
	/// </summary>
	public GameObject[] currentScoreObjects = new GameObject[maxScoreDigits];
	public GameObject[] clearScoreObjects = new GameObject[maxScoreDigits];

	public Sprite[] numberSprites = new Sprite[10];

	public Sprite[] stageSprites = new Sprite[maxStages];
	public Sprite[] levelSprites = new Sprite[maxLevels];

	/// <summary>
	/// Registers the first instance only and, unlike GameManager, does not persist across scene
	/// loads.
	/// </summary>
	void Awake() {
		if (Instance != null) {
			Destroy(gameObject);
			return;
		}

		Instance = this;
	}

	// Use this for initialization
	void Start () {
		animator = GetComponent<Animator>();

		audioSource = GetComponent<AudioSource>();
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void HeaderIn() {
		// The opposite bool is cleared first so the animator never has both requests set.
		animator.SetBool("HeaderOut", false);
		animator.SetBool("HeaderIn", true);
	}

	public void HeaderOut() {
		animator.SetBool("HeaderIn", false);
		animator.SetBool("HeaderOut", true);
	}

	public void SetCats(string[] catNames) {

		//disable all cat images
		for (int i = 1; i <= maxCatTypes; i++) {
			GameObject root = GetCatImageRoot(i);
			root.SetActive(false);
		}

		//enable relative cat images
		Image[] catImages = GetCatImageArray(catNames.Length);
		// k advances only on a match, so sprites fill slots in order and an unmatched name leaves
		// the last slot untouched.
		int k = 0;
		for (int i = 0; i < catNames.Length; i++) {
			
			Sprite newCatSprite = null;
			for (int j = 0; j < catSprites.Length; j++) {
				if (catSprites[j].name == catNames[i]) {
					newCatSprite = catSprites[j];
					break;
				}
			}

			if (newCatSprite == null) {
				Debug.LogError("catSprite " + catNames[i] + " was not found");
			} else {
				catImages[k].overrideSprite = newCatSprite;
				k++;
			}
		}

		// The root is chosen by name count, so 2 names show cat2ImageRoot even if a sprite was
		// missing.
		GameObject currentImageRoot = GetCatImageRoot(catNames.Length);
		currentImageRoot.SetActive(true);
	}

	public void ResetScore(int clearScore) {
		this.currentScore = 0;
		this.clearScore = clearScore;

		// Passing the same value for score and baseScore shows exactly as many digits as the value
		// has.
		SetScoreImages(clearScore, clearScore, clearScoreObjects);
		SetScoreImages(this.currentScore, this.currentScore, currentScoreObjects);

		currentScoreAnimator.SetTrigger("ScoreIdle");
	}

	public void IncrementScore() {
		currentScore += 1;

		// The clear animation plays once the count reaches the clearScore set by ResetScore.
		if (currentScore >= clearScore) {
			currentScoreAnimator.SetTrigger("ScoreClear");
		} else {
			currentScoreAnimator.SetTrigger("ScoreScale");
		}

		SetScoreImages(currentScore, currentScore, currentScoreObjects);

		var effect = Instantiate(scoreEffect, scoreEffectLocator.position, scoreEffectLocator.rotation);
		var scale = effect.transform.localScale;
		// Assigning parent keeps the world transform and can change local scale, so the prefab's
		// local scale is restored afterwards.
		effect.transform.parent = scoreEffectLocator;
		effect.transform.localScale = scale;
		DestroyObject(effect, 2f);

		AudioManager.Instance.PlaySE(scoreEffectSE, audioSource);
	}

	/// <summary>
	/// Writes score into the slots starting with the ones digit, using as many slots as baseScore
	/// has digits. Always fills at least one slot, so 0 shows "0". Slots past the score's digits
	/// stay active but transparent; for example, score 7 with baseScore 15 shows 7 in slot 0 and a
	/// blank slot 1. Example: 12 with base 12 puts 2 in slot 0 and 1 in slot 1.
	/// </summary>
	private void SetScoreImages(int score, int baseScore, GameObject[] scoreObjects) {

		for (int i = 0; i < scoreObjects.Length; i++) {
			scoreObjects[i].SetActive(false);
		}

		int j = 0;
		bool first = true;
		while (first || baseScore > 0) {
			Image image = scoreObjects[j].GetComponent<Image>();
			if (first || score > 0) {
				image.color = new Color(1f, 1f, 1f, 1f);
				image.overrideSprite = numberSprites[score % 10];
			} else {
				image.color = new Color(1f, 1f, 1f, 0f);
				image.overrideSprite = null;
			}

			scoreObjects[j].SetActive(true);

			j++;
			first = false;
			score /= 10;
			baseScore /= 10;
		}
	}

	public void SetStage(int stage) {
		// Stage and level are 1-based, so stage 1 uses stageSprites[0].
		int index = stage - 1;
		stageImage.overrideSprite = stageSprites[index];
	}
	public void SetLevel(int level) {
		int index = level - 1;
		levelImage.overrideSprite = levelSprites[index];
	}

	public void OnPauseButton() {
		PauseUIManager.Instance.Pause();
	}

	/// <summary>
	/// Returns null for counts outside 1–6.
	/// </summary>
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
