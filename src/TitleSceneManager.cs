/*
 * Runs the title screen as a two-step machine. In TITLE, a click or touch spawns a short-lived
 * touch effect and, outside debug mode, requests TO_GAME. Half a second after entering TO_GAME,
 * Level01 is loaded. Requested steps are applied after the per-step checks and reset stepTimer.
 * Debug mode is fixed at Start: it is on when any object tagged DebugOnly is active, and it keeps
 * the title from advancing.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class TitleSceneManager : MonoBehaviour
{
    public enum STEP
    {
        NONE = -1,

        TITLE = 0,

        TO_GAME,

        NUM,
    };

    private static TitleSceneManager instance;
    public static TitleSceneManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = (TitleSceneManager)FindObjectOfType(typeof(TitleSceneManager));

                if (instance == null)
                {
                    Debug.LogWarning(typeof(TitleSceneManager) + " was not found");
                }
            }

            return instance;
        }
    }

    public GameObject touchEffect;

    private Camera camera;
    private bool debugMode;
    /// <summary>
    /// step is never set in Start, so it begins at its default value 0, which is TITLE.
    /// </summary>
    private STEP step;
    private STEP nextStep = STEP.NONE;
    private float stepTimer;

    // Use this for initialization
    void Start()
    {
        camera = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<Camera>();

        debugMode = false;
        GameObject[] debugs = GameObject.FindGameObjectsWithTag("DebugOnly");
        foreach (GameObject object3D in debugs)
        {
            if (object3D.active)
            {
                debugMode = true;
                break;
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
        stepTimer += Time.deltaTime;

        switch (step)
        {
            case STEP.TITLE:
                // クリック・タッチでゲームへ切り替え
                if (Input.GetMouseButtonDown(0))
                {
                    if (touchEffect)
                    {
                        // The screen point's z of 30 places the effect 30 units along the camera's
                        // forward direction so it appears in front of the camera.
                        Vector3 targetPos = camera.ScreenToWorldPoint(Input.mousePosition + Vector3.forward * 30.0f);
                        GameObject touchEffectObject = Instantiate(touchEffect, targetPos, Quaternion.identity);
                        // Each touch effect instance is destroyed two seconds after it appears.
                        DestroyObject(touchEffectObject, 2.0f);
                    }

                    if (!debugMode)
                    {
                        nextStep = STEP.TO_GAME;
                    }
                }
                break;

            case STEP.TO_GAME:
                if (stepTimer > 0.5f)
                {
                    SceneManager.LoadScene("Level01");
                }
                break;
        }

        if (nextStep != STEP.NONE)
        {
            switch (nextStep)
            {
                case STEP.TITLE:
                    break;
                case STEP.TO_GAME:
                    break;
                case STEP.NUM:
                    break;
            }
            // Applying the pending step resets the timer, so the 0.5 second wait in TO_GAME is
            // counted from the click.
            step = nextStep;
            nextStep = STEP.NONE;
            stepTimer = 0.0f;
        }

        switch (step)
        {
            case STEP.TITLE:
                break;

            case STEP.TO_GAME:
                break;
        }
    }

    /// <summary>
    /// Lets other title objects react to the step, such as the title animation, which plays its
    /// pressed state once TO_GAME is reached.
    /// </summary>
    public STEP GetStep()
    {
        return step;
    }

    public void ToTitle()
    {
        nextStep = STEP.TO_GAME;
    }
}
