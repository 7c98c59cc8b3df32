/*
 * Runs one round of the game as a state machine and hands the outcome to the scene sequencer.
 * Update adds frame time to stepTimer, lets the current step poll for a transition, and applies
 * any pending nextStep by running exit actions for the old step, swapping steps, resetting the
 * timer, then running entry actions. Transitions are also requested from outside through the
 * public To… methods and IncrementScore, usually as UI or animation callbacks, and are only
 * applied on the next Update. Entry actions configure AnimalManager and the header, start,
 * success, failure and pause UI singletons, and save progress through SequenceManager.
 */
using UnityEngine;

public class GameManager : MonoBehaviour {

	//define defualts
	[Tooltip("クリア演出後の選択後の待ち時間 エンディング用")]
	public float waitTimeAfterClearChoiceForEnding;
	/// <summary>
	/// Used instead of waitTimeAfterClearChoice when the player picks the menu after a clear.
	/// </summary>
	[Tooltip("クリア演出後の選択後の待ち時間 メニュー用")]
	public float waitTimeAfterClearChoiceForMenu;
	/// <summary>
	/// Used instead of waitTimeAfterFailure02Choice when the player picks the menu after a mistap
	/// failure.
	/// </summary>
	[Tooltip("ミスタップ失敗演出後の選択後の待ち時間 メニュー用")]
	public float waitTimeAfterFailure02ChoiceForMenu;

	//define state
	private enum STEP {
		/// <summary>
		/// NONE serves both as the state before the first Update and as "no transition pending" in
		/// nextStep.
		/// </summary>
		NONE = -1,
		INITIALIZE_CAMERA,
		WAIT_LOADING_SETTINGS,
		START,
		GAME,
		WAIT_BEFORE_SUCCESS,
		SUCCESS,
		NEXT_CHOICE,
		WAIT_AFTER_NEXT_CHOICE,
		FAILURE01,
		WAIT_BEFORE_FAILURE02,
		FAILURE02_TEXT,
		FAILURE_CHOICE,
		WAIT_AFTER_FAILURE_CHOICE,
		MENU,
		MENU_WITH_ADS,
		ENDING,
		
		/// <summary>
		/// Marks the count of real steps and is never entered.
		/// </summary>
		NUM,
	};

	[Tooltip("クリア演出に行くまでの待ち時間")]
	public float waitTimeBeforeClearSequence = 2f;
	[Tooltip("クリア演出後の選択に行くまでの待ち時間")]
	public float waitTimeBeforeClearChoice = 2f;
	[Tooltip("クリア演出後の選択後の待ち時間")]
	public float waitTimeAfterClearChoice = 1f;

	[Tooltip("ミスタップ失敗演出に行くまでの待ち時間")]
	public float waitTimeBeforeFailure02Sequence = 2f;
	[Tooltip("ミスタップ失敗演出後の選択に行くまでの待ち時間")]
	public float waitTimeBeforeFailuire02Choice = 2f;
	[Tooltip("ミスタップ失敗演出後の選択後の待ち時間")]
	public float waitTimeAfterFailure02Choice = 1f;

	[Tooltip("エンディングへ遷移するフェードアウト時間")]
	public float fadeOutTimeForEnding = 5f;

	public AudioClip successAC;
	public AudioClip mistapAC;
	public AudioClip failureAC;

	/// <summary>
	/// If a stage is already assigned in the scene, Start keeps it and skips instantiating a
	/// prefab.
	/// </summary>
	public GameObject currentStage;
	public GameObject[] stagePrefabs;

	/// <summary>
	/// Candidate animal prefabs, matched to stage settings by GameObject name in
	/// SetAnimalManagerSettings.
	/// </summary>
	public GameObject[] animals;

	public Sprite[] animalImages;

	private AudioSource audioSource;

	private int score;
	/// <summary>
	/// Sized to clearScore when a round starts; IncrementScore stores the animal index of each
	/// scoring tap at its position.
	/// </summary>
	private int[] harvestHistory;
	private StageSetting stageSetting;
	private int stage;
	private int level;

	private string failure01AnimalName;
	private STEP step;
	/// <summary>
	/// A pending transition; if several requests arrive in one frame, the last one set wins.
	/// </summary>
	private STEP nextStep;
	/// <summary>
	/// The destination picked in a choice screen, held while the WAIT_AFTER_… step runs its delay
	/// and then copied into nextStep.
	/// </summary>
	private STEP chosenStep;

	/// <summary>
	/// Seconds since the current step was entered; reset to zero on every transition.
	/// </summary>
	private float stepTimer;

	public bool immortal {
		get;
		set;
	}

	public static GameManager Instance {
		get;
		private set;
	}

	/// <summary>
	/// Clears the static reference immediately, so a new GameManager can register in Awake even
	/// before the old object is actually destroyed.
	/// </summary>
	public static void DestroyInstance() {
		if (Instance != null) {
			Destroy(Instance.gameObject, 0f);
			Instance = null;
		}
	}

	/// <summary>
	/// Keeps a single instance across scene loads; any later copy destroys itself before
	/// registering.
	/// </summary>
	void Awake() {
		if (Instance != null) {
			Destroy(gameObject);
			return;
		}
		Instance = this;
		DontDestroyOnLoad(gameObject);

	}

	// Use this for initialization
	void Start () {
		audioSource = GetComponent<AudioSource>();

		// Stage selection is 1-based, so selection 1 instantiates stagePrefabs[0].
		if (currentStage == null) {
			if (SequenceManager.Instance.GetCurrentSequence () == SequenceManager.SEQUENCE.GAME ||
				SequenceManager.Instance.GetNextSequence() == SequenceManager.SEQUENCE.GAME) {
				currentStage = Instantiate(stagePrefabs[SequenceManager.Instance.GetStageSelection() - 1]);
			}
		}

		TouchEffectManager.Instance.auto = false;

		step = STEP.NONE;
		// Queued rather than entered directly, so camera setup runs through the normal entry path
		// on the first Update.
		nextStep = STEP.INITIALIZE_CAMERA;
		stepTimer = 0f;

	}

	// Update is called once per frame
	void Update () {
		// Time is added before the step checks, so the waits compare against time including this
		// frame.
		stepTimer += Time.deltaTime;

		switch (step) {
		case STEP.INITIALIZE_CAMERA:
			break;
		case STEP.WAIT_LOADING_SETTINGS:
			// Polled every frame until the settings report ready.
			if (StageSettings.Instance.IsReady()) {
				nextStep = STEP.START;
			}
			break;
		case STEP.START:
			break;
		case STEP.WAIT_BEFORE_SUCCESS:
			if (stepTimer > waitTimeBeforeClearSequence) {
				nextStep = STEP.SUCCESS;
			}
			break;
		case STEP.SUCCESS:
			if (stepTimer > waitTimeBeforeClearChoice) {
				nextStep = STEP.NEXT_CHOICE;
			}
			break;
		case STEP.NEXT_CHOICE:
			break;
		case STEP.WAIT_AFTER_NEXT_CHOICE:
			{
				float waitTimeAfterClearChoiceCurrent;
				// The delay depends on the destination: ending, menu (with or without ads), or any
				// other choice such as replaying START.
				if (chosenStep == STEP.ENDING) {
					waitTimeAfterClearChoiceCurrent = waitTimeAfterClearChoiceForEnding;
				} else if (chosenStep == STEP.MENU || chosenStep == STEP.MENU_WITH_ADS) {
					waitTimeAfterClearChoiceCurrent = waitTimeAfterClearChoiceForMenu;
				} else {
					waitTimeAfterClearChoiceCurrent = waitTimeAfterClearChoice;
				}
				if (stepTimer > waitTimeAfterClearChoiceCurrent) {
					nextStep = chosenStep;
				}

			}
			break;
		case STEP.FAILURE_CHOICE:
			break;
		case STEP.WAIT_BEFORE_FAILURE02:
			if (stepTimer > waitTimeBeforeFailure02Sequence) {
				nextStep = STEP.FAILURE02_TEXT;
			}
			break;
		case STEP.FAILURE02_TEXT:
			// Either the timeout or a tap skips ahead; the UI is fast-forwarded so the choice
			// screen does not appear over an unfinished animation.
			if (stepTimer > waitTimeBeforeFailuire02Choice ||
				Input.GetMouseButtonDown(0)) {

				FailureUIManager.Instance.FastforwardFailure02UI();

				nextStep = STEP.FAILURE_CHOICE;
			}
			break;
		case STEP.WAIT_AFTER_FAILURE_CHOICE:
			{
				float waitTimeAfterFailure02ChoiceCurrent;
				if (chosenStep == STEP.MENU || chosenStep == STEP.MENU_WITH_ADS) {
					waitTimeAfterFailure02ChoiceCurrent = waitTimeAfterFailure02ChoiceForMenu;
				} else {
					waitTimeAfterFailure02ChoiceCurrent = waitTimeAfterFailure02Choice;
				}
				if (stepTimer > waitTimeAfterFailure02ChoiceCurrent) {
					nextStep = chosenStep;
				}
			}
			break;
		}

		// Exit actions run before step changes, so they still see the old step and the chosenStep
		// set by the choice callbacks.
		if (nextStep != STEP.NONE) {
			//switch state just left
			switch (step) {
			case STEP.INITIALIZE_CAMERA:
				TouchEffectManager.Instance.auto = false;
				break;
			case STEP.START:
				TouchEffectManager.Instance.auto = false;

				AdScript.Instance.HideBanner();

				break;
			case STEP.GAME:
				// Leaving play, by success or failure, stops spawning and removes every object
				// tagged Animal still in the scene.
				AnimalManager.Instance.PauseSpawningAnimals();

				GameObject [] animalsToErase = GameObject.FindGameObjectsWithTag("Animal");
				foreach(GameObject go in animalsToErase) {
					Destroy (go);
				}
				break;
			case STEP.WAIT_BEFORE_SUCCESS:
				HeaderUIManager.Instance.HeaderOut();
				break;
			case STEP.SUCCESS:
				TouchEffectManager.Instance.auto = false;

				break;
			case STEP.NEXT_CHOICE:
				{
					TouchEffectManager.Instance.auto = false;

					SuccessUIManager successUIManager = SuccessUIManager.Instance;
					// A true argument tells the success UI that the game is heading to the ending.
					successUIManager.StopSuccessUI(chosenStep == STEP.ENDING);
					successUIManager.StopChoiceUI(chosenStep == STEP.ENDING);

					// Runs as the clear choice screen closes, whichever option was picked.
					SequenceManager.Instance.SetNextLevel();
				}
				break;
			case STEP.WAIT_BEFORE_FAILURE02:
				HeaderUIManager.Instance.HeaderOut();
				break;
			case STEP.FAILURE02_TEXT:
				TouchEffectManager.Instance.auto = false;
				break;
			case STEP.FAILURE_CHOICE:
				{
					TouchEffectManager.Instance.auto = false;

					FailureUIManager failureUIManager = FailureUIManager.Instance;
					failureUIManager.StopFailureUI();
					failureUIManager.StopChoiceUI();
				}
				break;
			}

			//update step
			step = nextStep;
			nextStep = STEP.NONE;
			stepTimer = 0f;

			//switch state just entered
			switch (step) {
			case STEP.INITIALIZE_CAMERA:
				TouchEffectManager.Instance.auto = true;

				// The camera initializer calls back ToWaitLoadingSettings when it finishes.
				GetComponent<CameraInitializer>().InitializeCamera(ToWaitLoadingSettings);
				break;
			case STEP.START:
				TouchEffectManager.Instance.auto = true;

				stage = SequenceManager.Instance.GetStageSelection();
				level = SequenceManager.Instance.GetLevelSelection();
				// Entering START again after a clear or retry reloads settings, since the stage or
				// level selection may have changed.
				stageSetting = StageSettings.Instance.GetStageSetting(stage, level);

				SetAnimalManagerSettings(AnimalManager.Instance);

				score = 0;
				// Score and history reset here, so a retry begins from zero.
				harvestHistory = new int[stageSetting.clearScore];

				{
					StartUIManager startUIManager = StartUIManager.Instance;
					startUIManager.SetCats(stageSetting.targetAnimalNames);
					startUIManager.SetClearScore(stageSetting.clearScore);
					// ToGame is called back by the start UI when its intro ends.
					startUIManager.PlayStartUI(ToGame);
				}
				break;
			case STEP.GAME:
				AnimalManager.Instance.StartSpawningAnimals();

				{
					HeaderUIManager headerUIManager = HeaderUIManager.Instance;

					headerUIManager.SetCats(stageSetting.targetAnimalNames);
					headerUIManager.ResetScore(stageSetting.clearScore);
					headerUIManager.SetStage(stage);
					headerUIManager.SetLevel(level);
					headerUIManager.HeaderIn();
				}

				{
					PauseUIManager pauseUIManager = PauseUIManager.Instance;

					pauseUIManager.SetCats(stageSetting.targetAnimalNames);
					pauseUIManager.SetScoreImages(score, stageSetting.clearScore);
				}
				break;
			case STEP.SUCCESS:
				TouchEffectManager.Instance.auto = true;

				{
					SequenceManager sequenceManager = SequenceManager.Instance;
					// The start level is set to the following level so the next session begins
					// there.
					sequenceManager.MarkAsCleared(sequenceManager.GetStageSelection(), sequenceManager.GetLevelSelection());

					sequenceManager.SetStartLevel(sequenceManager.GetStageSelection(), sequenceManager.GetNextLevel());

					// Only clearing the last level of the last stage counts as finishing the game.
					if ( !SequenceManager.Instance.HasNextLevel() && !SequenceManager.Instance.HasNextStage() ) {

						sequenceManager.IncrementClearCount();
					}

					sequenceManager.SaveSaveData();
				}

				if (audioSource != null && successAC != null) {
					AudioManager.Instance.PlaySE(successAC, audioSource);
				}

				{
					SuccessUIManager successUIManager = SuccessUIManager.Instance;
					successUIManager.SetScoreImages(score, stageSetting.clearScore);
					successUIManager.SetStage(stage);
					successUIManager.SetLevel(level);
					successUIManager.SetCats(stageSetting.targetAnimalNames);
					successUIManager.PlaySuccessUI();
				}
				AdScript.Instance.ShowBanner();
				break;
			case STEP.NEXT_CHOICE:
				TouchEffectManager.Instance.auto = true;

				SuccessUIManager.Instance.PlayChoiceUI();
				break;
			case STEP.FAILURE01:
				{
					SequenceManager.Failure01Data data;
					// Everything the failure screen needs is copied into the struct, since
					// SequenceManager takes over from here.
					data.splashdownAnimalName = failure01AnimalName;
					data.stage = stage;
					data.level = level;
					data.targetAnimalNames = stageSetting.targetAnimalNames;
					data.score = score;
					data.clearScore = stageSetting.clearScore;
					SequenceManager.Instance.ToFailure01(data);

					SequenceManager.Instance.SaveSaveData();

					AdScript.Instance.ShowBanner();
				}
				break;
			case STEP.WAIT_BEFORE_FAILURE02:
				if (audioSource != null && mistapAC != null) {
					AudioManager.Instance.PlaySE(mistapAC, audioSource);
				}

				// Saved on entry so progress is stored before the failure screen appears.
				SequenceManager.Instance.SaveSaveData();
				break;
			case STEP.FAILURE02_TEXT:
				TouchEffectManager.Instance.auto = true;

				if (audioSource != null && failureAC != null) {
					AudioManager.Instance.PlaySE(failureAC, audioSource);
				}

				{
					FailureUIManager failureUIManager = FailureUIManager.Instance;
					// Wires the failure buttons to retry, menu with ads, and share.
					failureUIManager.SetButtonDelegate(ToStartInFailureChoice, ToMenuInFailureChoice, Share);
					failureUIManager.SetScoreImages(score, stageSetting.clearScore);
					failureUIManager.SetStage(stage);
					failureUIManager.SetLevel(level);
					failureUIManager.SetCats(stageSetting.targetAnimalNames);
					failureUIManager.PlayFailure02UI();
				}
				AdScript.Instance.ShowBanner();
				break;
			case STEP.FAILURE_CHOICE:
				TouchEffectManager.Instance.auto = true;

				FailureUIManager.Instance.PlayChoiceUI();
				break;
			case STEP.MENU:
				SequenceManager.Instance.ToMenu();
				break;
			case STEP.MENU_WITH_ADS:
				SequenceManager.Instance.ToMenuWithAds();
				break;
			case STEP.ENDING:
				// The same duration is passed to both calls so the music fade and the scene
				// transition finish together.
				AudioManager.Instance.FadeOutBGM(fadeOutTimeForEnding);

				SequenceManager.Instance.ToEnding(fadeOutTimeForEnding);
				break;
			}
		}
	}

	public void ToWaitLoadingSettings() {
		nextStep = STEP.WAIT_LOADING_SETTINGS;
	}

	/// <summary>
	/// Stores the animal name for the FAILURE01 entry step, which reports it to SequenceManager.
	/// </summary>
	public void ToFailure01(string animalName) {
		failure01AnimalName = animalName;
		nextStep = STEP.FAILURE01;
	}

	public void ToFailure02() {
		nextStep = STEP.WAIT_BEFORE_FAILURE02;
	}

	public int GetScore() {
		return score;
	}

	public int GetClearScore() {
		return stageSetting.clearScore;
	}

	/// <summary>
	/// Records the tap at the current score index before incrementing, and requests the success
	/// wait once clearScore is reached; the transition applies on the next Update.
	/// </summary>
	public void IncrementScore(int animalIndex) {
		harvestHistory[score] = animalIndex;

		score++;

		if (score >= stageSetting.clearScore) {
			nextStep = STEP.WAIT_BEFORE_SUCCESS;
		}
	}

	public void ToGame() {
		nextStep = STEP.GAME;
	}

	/// <summary>
	/// A further level replays START, a further stage returns to the menu, and otherwise the game
	/// goes to the ending.
	/// </summary>
	public void ToNext() {
		if (SequenceManager.Instance.HasNextLevel()) {
			chosenStep = STEP.START;
		} else if(SequenceManager.Instance.HasNextStage()) {
			chosenStep = STEP.MENU;
		} else {
			chosenStep = STEP.ENDING;
		}
		nextStep = STEP.WAIT_AFTER_NEXT_CHOICE;
	}

	public void ToMenuInNextChoice() {
		chosenStep = STEP.MENU_WITH_ADS;
		nextStep = STEP.WAIT_AFTER_NEXT_CHOICE;
	}

	public void ToStartInFailureChoice() {
		chosenStep = STEP.START;
		nextStep = STEP.WAIT_AFTER_FAILURE_CHOICE;
	}

	public void ToMenuInFailureChoice() {
		chosenStep = STEP.MENU_WITH_ADS;
		nextStep = STEP.WAIT_AFTER_FAILURE_CHOICE;
	}

	/// <summary>
	/// Copies the stage's spawn timing and rates into the animal manager and resolves target and
	/// fake animal names to prefabs.
	/// </summary>
	private void SetAnimalManagerSettings(AnimalManager animalManager) {
		animalManager.spawnTimeIntervalMin = stageSetting.spawnIntervalMin;
		animalManager.spawnTimeIntervalMax = stageSetting.spawnIntervalMax;
		animalManager.growingTime = stageSetting.growingTime;
		animalManager.ripeTime = stageSetting.ripeTime;
		animalManager.scale = stageSetting.scale;
		animalManager.spawnRightAnimalProbability = stageSetting.targetRate;
		animalManager.spawnEmptyProbability = stageSetting.emptyRate;

		animalManager.rightAnimals = new GameObject[stageSetting.targetAnimalNames.Length];
		for (int i = 0; i < stageSetting.targetAnimalNames.Length; i++) {
			bool found = false;
			foreach (var animal in animals) {
				if (stageSetting.targetAnimalNames[i] == animal.name) {
					animalManager.rightAnimals[i] = animal;
					found = true;
					break;
				}
			}
			// An unmatched name leaves its slot null and only logs an error.
			if (!found) {
				Debug.LogError("No such animal " + stageSetting.targetAnimalNames[i]);
			}
		}

		animalManager.wrongAnimals = new GameObject[stageSetting.fakeAnimalNames.Length];
		for (int i = 0; i < stageSetting.fakeAnimalNames.Length; i++) {
			bool found = false;
			foreach (var animal in animals) {
				if (stageSetting.fakeAnimalNames[i] == animal.name) {
					animalManager.wrongAnimals[i] = animal;
					found = true;
					break;
				}
			}
			if (!found) {
				Debug.LogError("No such animal " + stageSetting.fakeAnimalNames[i]);
			}
		}

		// Relative weights are normalized to probabilities summing to one; for example, rates {1,
		// 3} become 0.25 and 0.75.
		float rightAnimalRateSum = 0f;
		animalManager.rightAnimalProbabilities = new float[stageSetting.targetAnimalRates.Length];
		foreach (float rate in stageSetting.targetAnimalRates) {
			rightAnimalRateSum += rate;
		}
		for (int i = 0; i < stageSetting.targetAnimalRates.Length; i++) {
			animalManager.rightAnimalProbabilities[i] = stageSetting.targetAnimalRates[i] / rightAnimalRateSum;
		}

		float wrongAnimalRateSum = 0f;
		animalManager.wrongAnimalProbabilities = new float[stageSetting.fakeAnimalRates.Length];
		foreach (float rate in stageSetting.fakeAnimalRates) {
			wrongAnimalRateSum += rate;
		}
		for (int i = 0; i < stageSetting.fakeAnimalRates.Length; i++) {
			animalManager.wrongAnimalProbabilities[i] = stageSetting.fakeAnimalRates[i] / wrongAnimalRateSum;
		}
	}

	public void Share() {
		StartCoroutine(Social.Instance.Share(stage, level));
	}
}
