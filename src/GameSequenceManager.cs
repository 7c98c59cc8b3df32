/*
 * Runs the in-game flow as a step machine driven from Update, with stepTimer counting the seconds
 * spent in the current step. Each frame first checks the current step, which may request a next
 * step. Then any pending nextStep is applied and the timer is reset. A final per-step block does
 * nothing for any step. The public To methods only set nextStep, so the change happens on the next
 * Update. Entering GAME starts animal spawning, and GAME heads for success once ScoreManager
 * reports that the target has been reached.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameSequenceManager : MonoBehaviour
{
    public enum STEP
    {
        NONE = -1,

        START = 0,
        GAME,
        RETRY,

        TO_SUCCESS,
        SUCCESS,

        TO_FAILURE,
        FAILURE,

        TO_GAME,
        TO_TITLE,

        TITLE,

        NUM,
    };

    private static GameSequenceManager instance;
    public static GameSequenceManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = (GameSequenceManager)FindObjectOfType(typeof(GameSequenceManager));

                if (instance == null)
                {
                    Debug.LogWarning(typeof(GameSequenceManager) + " was not found");
                }
            }

            return instance;
        }
    }

    public STEP initialStep;

    private STEP step;
    /// <summary>
    /// NONE means no change is pending; any other value is applied and then reset to NONE in the
    /// same Update.
    /// </summary>
    private STEP nextStep = STEP.NONE;
    private float stepTimer;

    // Use this for initialization
    void Start ()
    {
        step = initialStep;
        nextStep = STEP.NONE;
        stepTimer = 0.0f;
    }
    
    // Update is called once per frame
    void Update()
    {
        stepTimer += Time.deltaTime;

        switch (step)
        {
            case STEP.START:
                // START waits just over one second before play begins.
                if (stepTimer > 1.0f)
                {
                    nextStep = STEP.GAME;
                }
                break;
            case STEP.GAME:
                if (ScoreManager.Instance.Cleared())
                {
                    nextStep = STEP.TO_SUCCESS;
                }
                break;
            case STEP.TO_SUCCESS:
                if (stepTimer > 1.0f)
                {
                    // After a one-second pause the success scene is loaded and the step becomes
                    // SUCCESS, which has no further transitions in this switch.
                    SceneManager.LoadScene("Success");
                    nextStep = STEP.SUCCESS;
                }
                break;
            case STEP.TO_FAILURE:
                if (stepTimer > 0.5f)
                {
                    SceneManager.LoadScene("Failure");
                    nextStep = STEP.FAILURE;
                }
                break;
            case STEP.TO_GAME:
                SceneManager.LoadScene("Level01");
                break;
            case STEP.TO_TITLE:
                SceneManager.LoadScene("Title");
                break;
        }

        if (nextStep != STEP.NONE)
        {
            // Entry actions run once, when the pending step is applied; GAME is the only step with
            // one.
            switch (nextStep)
            {
                case STEP.GAME:
                    OldAnimalManager.Instance.StartSpawnAnimals();
                    break;
            }
            step = nextStep;
            nextStep = STEP.NONE;
            stepTimer = 0.0f;
        }

        switch (step)
        {
            case STEP.START:
                break;
            case STEP.GAME:
                break;
            case STEP.RETRY:
                break;
            case STEP.TO_SUCCESS:
                break;
            case STEP.SUCCESS:
                break;
            case STEP.TO_FAILURE:
                break;
            case STEP.FAILURE:
                break;
            case STEP.TO_GAME:
                break;
            case STEP.TO_TITLE:
                break;
            case STEP.TITLE:
                break;

            case STEP.NUM:
                break;
        }
    }

    public void ToSuccess()
    {
        nextStep = STEP.TO_SUCCESS;
    }

    public void ToFailure()
    {
        // A pending success request wins: a failure call made before Update has applied TO_SUCCESS
        // is ignored. Once success has been applied, nextStep is NONE again and this check no
        // longer blocks.
        if (nextStep != STEP.TO_SUCCESS)
        {
            nextStep = STEP.TO_FAILURE;
        }
    }

    public void ToGame()
    {
        nextStep = STEP.TO_GAME;
    }

    public void ToTitle()
    {
        nextStep = STEP.TO_TITLE;
    }
}
