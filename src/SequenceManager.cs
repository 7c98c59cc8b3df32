/*
 * Keeps the game's scene flow and progress in one object that survives scene loads. Public To*
 * calls start a fade and hand it a Load* callback; that callback sets nextSequence, and the next
 * Update runs the exit work for the old sequence, switches, loads the matching scene and runs
 * optional garbage collection. GAME and FAILURE01 are the exceptions: their scenes load straight
 * from the callback. Progress is kept in 1-based stage and level arrays sized 10 by 5. It is
 * copied in from SaveData in Awake and written back only by SaveSaveData.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System;

public class SequenceManager : MonoBehaviour {

    public enum SEQUENCE {
        NONE = -1,
        LOGO = 0,
        TITLE,
        MENU,
        GAME,
        FAILURE01,
        ENDING,
        NUM
    }

    /// <summary>
    /// Snapshot handed from ToFailure01 to the failure scene through GetFailure01Data; being a
    /// struct, it is stored as a copy.
    /// </summary>
    public struct Failure01Data {
        public string splashdownAnimalName;
        public int stage;
        public int level;
        public string[] targetAnimalNames;
        public int score;
        public int clearScore;
    }

    private const int maxStages = 10;
    private const int maxLevels = 5;

    public SEQUENCE initialSequence;
    public FadeManager fadeManager;

    private SEQUENCE                        sequence;
    private SEQUENCE                        nextSequence;
    private float                           stepTimer;
    private int                             stageSelection;
    private int                             levelSelection;
    /// <summary>
    /// Indexed [stage - 1, level - 1]; a stage counts as open once the last level of the stage
    /// before it is cleared.
    /// </summary>
    private bool[,]                         levelClearStates = new bool[maxStages, maxLevels];
    private bool                            doGCAtNextSequenceStart = false;
    /// <summary>
    /// Level each stage starts at, indexed by stage - 1.
    /// </summary>
    private int[]                           playStartLevels = new int[maxStages];
    private Failure01Data                   failure01Data;
    private bool[]                          stageUnlockStates = new bool[maxStages];
    private int                             clearCount;

    public  bool                            bgmEnabled { get; set; }
    public  bool                            seEnabled { get; set; }

    public static SequenceManager Instance { get; private set; }
    /// <summary>
    /// Clears Instance immediately, so a new SequenceManager created in a later Awake becomes the
    /// instance.
    /// </summary>
    public static void DestroyInstance()
    {
        if (Instance != null) {
            Destroy(Instance.gameObject, 0.0f);
            Instance = null;
        }
    }

	/// <summary>
	/// Save data is loaded here because Start reads bgmEnabled and seEnabled, and Awake runs before
	/// Start.
	/// </summary>
	void Awake () {
        if (Instance != null) {
            Destroy( gameObject );
        }
        else {
            Instance = this;
            DontDestroyOnLoad(gameObject);

            LoadSaveData();
        }
	}

	// Use this for initialization
	void Start () {
        sequence = SEQUENCE.NONE;
        // Starting from NONE marks the first transition as fromNoneSequence, so the scene already
        // open is not loaded a second time.
        nextSequence = initialSequence;
        stepTimer = 0.0f;

        AudioManager audio = AudioManager.Instance;
        audio.BgmEnabled = bgmEnabled;
        audio.SeEnabled = seEnabled;

        // LOGO and ENDING start without music; a later TITLE entry starts BGM if nothing is
        // playing.
        if (nextSequence != SEQUENCE.LOGO && nextSequence != SEQUENCE.ENDING) {
            audio.StartBGM(true);
        }
    }

	// Update is called once per frame
	void Update () {
        stepTimer += Time.deltaTime;

        // 各シーケンス毎の更新処理

        switch (sequence) {
        case SEQUENCE.TITLE:
            break;
        case SEQUENCE.MENU:
            break;
        case SEQUENCE.GAME:
            break;
        case SEQUENCE.ENDING:
        default:
            break;
        }

        // 次のシーケンスへの移行

        if (nextSequence != SEQUENCE.NONE) {

            // Exit work for the sequence being left; only GAME has any.
            switch (sequence) {
            case SEQUENCE.TITLE:
                break;
            case SEQUENCE.MENU:
                break;
            case SEQUENCE.GAME:
                GameObject camera = GameObject.FindGameObjectWithTag("MainCamera");
                // Unity destroys children along with their parent, so unparenting keeps the main
                // camera if its parent object is torn down.
                camera.GetComponent<Transform>().parent = null;
                GameManager.DestroyInstance();
                break;
            default:
                break;
            }

            // True only on the first transition after Start.
            bool fromNoneSequence = (sequence == SEQUENCE.NONE);
            SEQUENCE prevSequence = sequence;

            sequence = nextSequence;
            nextSequence = SEQUENCE.NONE;

            stepTimer = 0.0f;

            switch (sequence) {
            case SEQUENCE.LOGO:
                if (!fromNoneSequence) {
                    SceneManager.LoadScene("Scenes/Logo");
                }
                break;
            case SEQUENCE.TITLE:
                if (!fromNoneSequence) {
                    SceneManager.LoadScene("Scenes/Title");
                }
                if (!AudioManager.Instance.isPlayingBGM()) {
                    AudioManager.Instance.StartBGM(true);
                }
                break;
            case SEQUENCE.MENU:
                if (!fromNoneSequence) {
                    SceneManager.LoadScene("Scenes/Menu");
                }

                AdScript.Instance.ShowBanner();

                break;
            case SEQUENCE.GAME:
                break;
            case SEQUENCE.ENDING:
                AudioManager.Instance.StopBGM();
                // Set before the End scene loads. Coming from MENU, or with clearCount at 2 or
                // more, lets EndUIManager accept the end button before the finished checker is
                // active.
                EndManager.IsSkippable = (prevSequence == SEQUENCE.MENU || GetClearCount() >= 2);
                if (!fromNoneSequence) {
                    SceneManager.LoadScene("Scenes/End");
                }
                AdScript.Instance.HideBanner();
                break;
            default:
                break;
            }

            // Set by LoadMenu, LoadEnding and LoadLogo, so collection runs once after those scene
            // changes and the flag is reset.
            if (doGCAtNextSequenceStart) {
                System.GC.Collect();
                doGCAtNextSequenceStart = false;
            }
        }
    }

    public SEQUENCE GetCurrentSequence()
    {
        return sequence;
    }

    public SEQUENCE GetNextSequence()
    {
        return nextSequence;
    }

    public void ToTitle()
    {
        nextSequence = SEQUENCE.TITLE;
    }

    public void ToMenu()
    {
        // The sequence is not changed here; LoadMenu sets it when FadeOut calls it back, and then
        // fades back in over 0.5 seconds.
        fadeManager.FadeOut(0.5f, Color.white, LoadMenu);
    }

    private void LoadMenu()
    {
        nextSequence = SEQUENCE.MENU;
        doGCAtNextSequenceStart = true;
        fadeManager.FadeIn(0.5f);
    }

    public void ToMenuWithAds()
    {
        fadeManager.FadeOut(0.5f, Color.white, ToMenuStartAds);
    }

    /// <summary>
    /// Both branches load the menu. With an interstitial ready it is shown first, and its close
    /// callback requests the next ad.
    /// </summary>
    private void ToMenuStartAds()
    {
        if (AdScript.Instance.IsInterstitialLoaded()) {
            AdScript.Instance.InterstitialClosedFuncs = ToMenuHandleAdsShowResult;
            AdScript.Instance.ShowInterstitial();
            LoadMenu();
        }
        else {
            LoadMenu();
        }
    }

    private void ToMenuHandleAdsShowResult()
    {
        AdScript.Instance.RequestInterstitial();
    }

    public void ToEnding(float fadeOutTime)
    {
        fadeManager.FadeOut(fadeOutTime, Color.white, LoadEnding);
    }

    private void LoadEnding()
    {
        nextSequence = SEQUENCE.ENDING;
        doGCAtNextSequenceStart = true;
        fadeManager.FadeIn(0.5f);
    }

    private void LoadLogo()
    {
        nextSequence = SEQUENCE.LOGO;
        doGCAtNextSequenceStart = true;
        fadeManager.FadeIn(0.5f);
    }

    public void ToLogoWithAds()
    {
        fadeManager.FadeOut(0.5f, Color.white, ToLogoStartAds);
    }

    private void ToLogoStartAds()
    {
        // Same flow as ToMenuStartAds, ending in LoadLogo.
        if (AdScript.Instance.IsInterstitialLoaded()) {
            AdScript.Instance.InterstitialClosedFuncs = ToLogoHandleAdsShowResult;
            AdScript.Instance.ShowInterstitial();
            LoadLogo();
        }
        else {
            LoadLogo();
        }
    }

    private void ToLogoHandleAdsShowResult()
    {
        AdScript.Instance.RequestInterstitial();
    }

    public void ToGame()
    {
        fadeManager.FadeOut(0.0f, Color.white, LoadGame);
    }

    /// <summary>
    /// The Game scene is loaded here because Update's entry case for GAME does nothing. If no
    /// object tagged GameManager is found, nothing is enabled.
    /// </summary>
    private void LoadGame()
    {
        nextSequence = SEQUENCE.GAME;
        SceneManager.LoadScene( "Scenes/Game" );

        GameObject controllerObject = GameObject.FindGameObjectWithTag("GameManager");
        if (controllerObject != null) {
            GameManager gameManager = controllerObject.GetComponent<GameManager>();
            gameManager.enabled = true;
        }

        fadeManager.FadeIn(0.0f);
    }

    public void SetStageSelection(int stageSelection)
    {
        this.stageSelection = stageSelection;
    }

    public int GetStageSelection()
    {
        return stageSelection;
    }

    public void SetLevelSelection(int levelSelection)
    {
        this.levelSelection = levelSelection;
    }

    public bool HasNextStage()
    {
        // Example: stage 9 gives 10 <= 10, true; stage 10 gives false.
        return (stageSelection + 1 <= maxStages);
    }

    public bool HasNextLevel()
    {
        return (levelSelection + 1 <= maxLevels);
    }

    public int GetNextLevel()
    {
        // Wraps past the last level: levelSelection 5 gives 1, and 3 gives 4.
        if(HasNextLevel())
            return levelSelection + 1;
        else
            return 1;
    }

    public void SetNextLevel()
    {
        levelSelection = GetNextLevel();
    }

    public int GetLevelSelection()
    {
        return levelSelection;
    }

    public int GetStartLevel(int stage)
    {
        // Stages are 1-based; stage 1 maps to index 0 and values outside 1 to 10 throw.
        return playStartLevels[stage - 1];
    }

    public void SetStartLevel(int stage, int level)
    {
        playStartLevels[stage - 1] = level;
    }


    public void MarkAsCleared(int stage, int level)
    {
        levelClearStates[stage - 1, level - 1] = true;
    }

    public void MarkAsUncleared(int stage, int level)
    {
        levelClearStates[stage - 1, level - 1] = false;
    }

    public bool GetStageUnlockStates(int stage)
    {
        return stageUnlockStates[stage - 1];
    }

    /// <summary>
    /// Returns the first stage from 2 up that is not yet marked unlocked, is no longer locked and
    /// is followed by a locked stage or is stage 10. Example: stages 1 and 2 marked unlocked, stage
    /// 2 level 5 cleared and stage 3 level 5 not: stage 3 is returned. The result is -1 if there is
    /// no such stage.
    /// </summary>
    public int GetUnlockableStage()
    {
        int lastUnlocked = -1;
        for (int stage = 2; stage <= maxStages; ++stage) {
            if (!stageUnlockStates[stage - 1] && !IsStageLocked(stage)) {
                if (stage == maxStages || IsStageLocked(stage + 1)) {
                    lastUnlocked = stage;
                    break;
                }
            }
        }

        return lastUnlocked;
    }

    public void SetStageUnlockStates(int stage, bool unlocked)
    {
        stageUnlockStates[stage - 1] = unlocked;
    }

    public bool IsStageLocked(int stage)
    {
        // Checks the last level of the previous stage: stage 3 reads [1, 4], stage 2 level 5.
        // Stage 1 is never locked.
        return (stage > 1 && !levelClearStates[stage - 1 - 1, maxLevels - 1]);
    }

    public bool IsStageLockedAndQuestion(int stage)
    {
        // Looks two stages back: stage 4 reads stage 2 level 5. Stages 1 and 2 always give false.
        return (stage > 2 && !levelClearStates[stage - 2 - 1, maxLevels - 1]);
    }

    public int GetClearCount()
    {
        return clearCount;
    }

    public void IncrementClearCount()
    {
        ++clearCount;
    }

    /// <summary>
    /// Rewrites all progress as if everything up to the given stage and level were cleared. Example
    /// (3, 2): stages 1 and 2 are fully cleared and start at level 1, stage 3 has levels 1 and 2
    /// cleared and starts at 3, later stages are uncleared and start at 1, and stages 1 to 3 are
    /// marked unlocked.
    /// </summary>
    public void OverrideClearedStageAndLevel(int clearedStage, int clearedLevel)
    {
        for (int stage = 1; stage <= maxStages; ++stage) {
            int clearedMaxLevel = 0;
            for (int level = 1; level <= maxLevels; ++level) {
                bool cleared = (stage < clearedStage || (stage == clearedStage && level <= clearedLevel));
                if (cleared) {
                    clearedMaxLevel = level;
                    MarkAsCleared( stage, level );
                }
                else {
                    MarkAsUncleared( stage, level );
                }
            }

            // A fully cleared stage wraps back to level 1, as GetNextLevel does.
            int newStartLevel = (clearedMaxLevel < maxLevels ? clearedMaxLevel + 1 : 1);
            SetStartLevel( stage, newStartLevel );
            SetStageUnlockStates( stage, (stage == 1 || !(stage > clearedStage)) );
        }
    }

    public void ToFailure01(Failure01Data failure01Data)
    {
        this.failure01Data = failure01Data;

        // FAILURE01 also loads its scene directly from the callback, with zero-length fades.
        fadeManager.FadeOut(0.0f, Color.white, LoadFailure01);
    }

    private void LoadFailure01()
    {
        nextSequence = SEQUENCE.FAILURE01;
        SceneManager.LoadScene( "Scenes/Failure01" );

        fadeManager.FadeIn(0.0f);
    }

    public Failure01Data GetFailure01Data()
    {
        return failure01Data;
    }

    // セーブデータの読み込み
    public void LoadSaveData()
    {
        SaveData.Load();

        // Cloned so the arrays here and in SaveData are separate; edits reach SaveData only
        // through SaveSaveData.
        levelClearStates = (bool[,])SaveData.levelClearStates.Clone();
        playStartLevels = (int[])SaveData.playStartLevels.Clone();
        stageUnlockStates = (bool[])SaveData.stageUnlockStates.Clone();
        stageSelection = SaveData.stageSelection;
        // levelSelection is not saved; it is rebuilt from the saved stage's start level, which
        // needs stageSelection between 1 and 10.
        levelSelection = GetStartLevel(stageSelection);
        bgmEnabled = SaveData.bgmEnabled;
        seEnabled = SaveData.seEnabled;
        clearCount = SaveData.clearCount;
    }

    // セーブデータの保存
    public void SaveSaveData()
    {
        SaveData.levelClearStates = (bool[,])levelClearStates.Clone();
        SaveData.playStartLevels = (int[])playStartLevels.Clone();
        SaveData.stageUnlockStates = (bool[])stageUnlockStates.Clone();
        SaveData.stageSelection = stageSelection;
        SaveData.bgmEnabled = bgmEnabled;
        SaveData.seEnabled = seEnabled;
        SaveData.clearCount = clearCount;

        SaveData.Save();
    }
}
