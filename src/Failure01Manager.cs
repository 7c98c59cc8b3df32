/*
 * Runs the screen shown after a right animal falls into the sea. Start reads Failure01Data from
 * SequenceManager, shows a still copy of the fallen animal found by name, and fills
 * FailureUIManager with score, stage, level and target names. Update then steps from the failure
 * text to the choice UI, either after a wait or on a click. The buttons wired in that first step
 * set nextStep, and entering GAME or MENU hands control to SequenceManager.
 */
using UnityEngine;

public class Failure01Manager : MonoBehaviour
{
	public static Failure01Manager Instance { get; private set; }

	[Tooltip("海落ち失敗演出後の選択に行くまでの待ち時間")]
    public float waitTimeBeforeFailuire01Choice = 1.0f;

	public AudioClip failureAC;
    public Transform animalLocator;
    public GameObject[] animals;

    enum STEP
	{
		NONE = -1,
		FAILURE01_TEXT,
		FAILURE_CHOICE,
		GAME,
		MENU,
		NUM,
	}

	STEP step;
    /// <summary>
    /// The step to enter at the end of the next Update; NONE means no change.
    /// </summary>
    STEP nextStep;
    AudioSource audioSource;
    new Camera camera;
    SequenceManager.Failure01Data failure01Data;
    float stepTimer;

	void Awake()
	{
		if( Instance != null )
		{
			Destroy( gameObject );
			return;
		}

		Instance = this;
	}

	// Use this for initialization
	void Start ()
	{
		audioSource = GetComponent<AudioSource>();
        failure01Data = SequenceManager.Instance.GetFailure01Data();

        GameObject spawnAnimal = null;

        // Prefabs are matched by GameObject name; if no name matches, no animal is shown.
        foreach (var listAnimal in animals )
        {
            if (listAnimal.name == failure01Data.splashdownAnimalName)
            {
                spawnAnimal = Instantiate(listAnimal);
                break;
            }
        }

        if (spawnAnimal)
        {
            // The local values are saved before SetParent and put back afterwards, so the animal
            // keeps its prefab offset relative to animalLocator.
            var localPosition = spawnAnimal.transform.localPosition;
            var localRotation = spawnAnimal.transform.localRotation;
            var localScale = spawnAnimal.transform.localScale;
            spawnAnimal.transform.SetParent(animalLocator);
            spawnAnimal.transform.localPosition = localPosition;
            spawnAnimal.transform.localRotation = localRotation;
            spawnAnimal.transform.localScale = localScale;

            // Turning off the controller and colliders keeps the copy from running the game state
            // machine or being touched.
            spawnAnimal.GetComponent<AnimalController>().enabled = false;

            var colliders = spawnAnimal.GetComponentsInChildren<Collider>();

            foreach (var cc in colliders)
            {
                cc.enabled = false;
            }

            spawnAnimal.GetComponent<Animator>().SetTrigger("Fail");
        }

        FailureUIManager failureUIManager = FailureUIManager.Instance;

        failureUIManager.SetScoreImages(failure01Data.score, failure01Data.clearScore);
		failureUIManager.SetStage( failure01Data.stage );
		failureUIManager.SetLevel( failure01Data.level );
        failureUIManager.SetCats(failure01Data.targetAnimalNames);

        // The first Update takes the transition into FAILURE01_TEXT and runs its entry actions.
        step = STEP.NONE;
        nextStep = STEP.FAILURE01_TEXT;
        stepTimer = 0.0f;
	}

	// Update is called once per frame
	void Update ()
	{
		stepTimer += Time.deltaTime;

		switch( step )
		{
		case STEP.FAILURE01_TEXT:
			// stepTimer is reset when a step is entered, so the wait counts from the start of the
			// text; a click ends it early.
			if( stepTimer > waitTimeBeforeFailuire01Choice || Input.GetMouseButtonDown( 0 ) )
			{
				FailureUIManager.Instance.FastforwardFailure01UI();

                nextStep = STEP.FAILURE_CHOICE;
            }
			break;

        case STEP.FAILURE_CHOICE:
			break;
		}

		// Each transition runs any exit action of the old step, then the entry actions of the new
		// one, once.
		if( nextStep != STEP.NONE )
		{
			switch( step )
			{
			case STEP.FAILURE_CHOICE:
				break;
			}

			step = nextStep;
			nextStep = STEP.NONE;
			stepTimer = 0.0f;

			switch( step )
			{
			case STEP.FAILURE01_TEXT:
				if( audioSource && failureAC )
					AudioManager.Instance.PlaySE( failureAC, audioSource );

				FailureUIManager failureUIManager = FailureUIManager.Instance;

				failureUIManager.SetButtonDelegate(
					ToGame,
					ToMenu,
					Share
				);

				failureUIManager.PlayFailure01UI();
				break;

			case STEP.FAILURE_CHOICE:
				FailureUIManager.Instance.PlayChoiceUI();
				break;

			// Entered only once, because nextStep is cleared above.
			case STEP.GAME:
				SequenceManager.Instance.ToGame();
				break;

			case STEP.MENU:
				SequenceManager.Instance.ToMenuWithAds();
				break;
			}
		}
	}

	public void ToGame()
	{
		nextStep = STEP.GAME;
	}

	public void ToMenu()
	{
		nextStep = STEP.MENU;
	}

	public void Share()
	{
		// The coroutine runs on this behaviour with the stored stage and level.
		StartCoroutine( Social.Instance.Share( failure01Data.stage, failure01Data.level ) );
	}
}
