/*
 * Runs the ending scene as a per-frame step machine. A UI call to ToLogo queues TO_LOGO, and the
 * next Update commits it, resets the step timer and asks SequenceManager to return to the logo
 * through its ad path. Instance holds the first copy; later copies destroy their own object.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class EndManager : MonoBehaviour {

    private enum STEP {
        NONE = -1,
        END = 0,
        TO_LOGO,
        NUM
    };

    private STEP step = STEP.NONE;
    private STEP nextStep;
    private float stepTimer;

    public static bool IsSkippable { get; set; }

    public static EndManager Instance { get; private set; }
    void Awake()
    {
        if (Instance != null) {
            Destroy( gameObject );
        }
        else {
            Instance = this;
        }
    }

    // Use this for initialization
    void Start () {
        step = STEP.NONE;
        // END is queued rather than assigned, so the first Update runs the normal transition into
        // END and resets stepTimer.
        nextStep = STEP.END;

        Debug.Log("EndManager: clearCount = " + SequenceManager.Instance.GetClearCount());
    }
	
	// Update is called once per frame
	void Update () {

        stepTimer += Time.deltaTime;

        // 各ステップ毎の更新処理

        switch (step) {
        case STEP.END:
            break;
        case STEP.TO_LOGO:
            break;
        default:
            break;
        }

        // 次のステップへの移行

        if (nextStep != STEP.NONE) {

            switch (step) {
            case STEP.END:
                break;
            case STEP.TO_LOGO:
                break;
            default:
                break;
            }

            // nextStep is cleared before the entry switch, so ToLogoWithAds runs once per queued
            // TO_LOGO and not on every frame.
            step = nextStep;
            nextStep = STEP.NONE;

            stepTimer = 0.0f;

            switch (step) {
            case STEP.END:
                break;
            case STEP.TO_LOGO:
                SequenceManager.Instance.ToLogoWithAds();
                break;
            default:
                break;
            }
		
        }

	}


    /* ここから UI ルーチン */

    public void ToLogo()
    {
        nextStep = STEP.TO_LOGO;
    }
}
