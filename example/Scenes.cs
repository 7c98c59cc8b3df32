// The host's scenes (shared/HOST.md): each builder makes, in the plainest form the code needs, the named
// objects of one scene with their tags, layers, components and fields, wires the buttons as the scene
// would, and gives each Animator a controller with the states and animation events the code waits for.
// Art is blank (named sprites), clips are silent (named, with a length).
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityStandIn;

public static class Scenes
{
    /// <summary>
    /// Animals and their Body children go on layer 8 and trees on layer 9, both named in Register.
    /// </summary>
    const int AnimalLayer = 8;
    const int TreeLayer = 9;

    // The animal prefabs and cat sprites share these names with the stage table.
    static readonly string[] Cats = { "CatWhite", "CatBlack", "CatTabby", "CatCalico", "CatGray", "CatOrange" };

    /// <summary>
    /// Layer names come first, then one builder for each scene name. The "Scenes/..." names build
    /// the game, and the bare names build the prototype, where Success and Failure share one
    /// builder through a flag.
    /// </summary>
    public static void Register()
    {
        Host.Layer(AnimalLayer, "Animal");
        Host.Layer(TreeLayer, "Tree");
        Host.Register("Scenes/Logo", Logo);
        Host.Register("Scenes/Title", Title);
        Host.Register("Scenes/Menu", Menu);
        Host.Register("Scenes/Game", Game);
        Host.Register("Scenes/Failure01", Failure01);
        Host.Register("Scenes/End", End);
        Host.Register("Title", PrototypeTitle);
        Host.Register("Level01", Level01);
        Host.Register("Success", () => PrototypeResult(true));
        Host.Register("Failure", () => PrototypeResult(false));
    }

    // ---- the game ----

    static void Logo()
    {
        // Every manager the logo scene needs hangs under one SequenceManager root, which starts at
        // the LOGO sequence and holds the fade, audio, touch-effect, touch, ad and social objects.
        GameObject root = Obj("SequenceManager");
        SequenceManager sequence = root.AddComponent<SequenceManager>();
        sequence.initialSequence = SequenceManager.SEQUENCE.LOGO;

        GameObject fade = Obj("FadeManager", root);
        sequence.fadeManager = fade.AddComponent<FadeManager>();
        sequence.fadeManager.rawImage = Obj("Fade", fade).AddComponent<RawImage>();

        GameObject audio = Obj("AudioManager", root);
        AudioManager audioManager = audio.AddComponent<AudioManager>();
        audioManager.intro = new AudioClip("BgmIntro", 4f);
        audioManager.bgm = new AudioClip("BgmLoop", 60f);
        audioManager.commonButtonClicked = new AudioClip("ButtonClick", 0.2f);
        audioManager.bgmAudioSource = Obj("Bgm", audio).AddComponent<AudioSource>();
        audioManager.seAudioSource = Obj("Se", audio).AddComponent<AudioSource>();

        GameObject effects = Obj("TouchEffectManager", root);
        TouchEffectManager touchEffects = effects.AddComponent<TouchEffectManager>();
        touchEffects.touchEffect = Prefab("TouchEffect");
        touchEffects.commonButtonClickedEffect = Prefab("ButtonClickedEffect");
        touchEffects.uiCamera = Obj("UICamera", effects).AddComponent<Camera>();

        Obj("TouchManager", root).AddComponent<TouchManager>();
        Obj("AdScript", root).AddComponent<AdScript>();
        Obj("Social", root).AddComponent<Social>();

        // The logo manager gets a wait time of 2.
        Obj("LogoManager").AddComponent<LogoManager>().waitTime = 2f;
        Img(Obj("LogoUI"), "LogoImage", new Sprite("Logo"));
    }

    static void Title()
    {
        TitleManager title = Obj("TitleManager").AddComponent<TitleManager>();
        GameObject ui = Obj("TitleUI");
        // In the controllers, State takes a name, a length in seconds, the state that follows, and
        // an optional trigger. UITitleIn plays for 3 seconds and moves on to UITitleLoop;
        // UITitleLoop is entered by the "TitleLoop" trigger.
        title.titleAnimator = Anim(ui, new RuntimeAnimatorController()
            .State("UITitleIn", 3f, "UITitleLoop")
            .State("UITitleLoop", 0f, null, "TitleLoop"));
        Img(ui, "TitleLogo", new Sprite("TitleLogo"));
        Btn(ui, "StartButton", title.StartButtonClicked);
    }

    static void Menu()
    {
        GameObject select = Obj("StageSelect");
        StageSelectManager stageSelect = select.AddComponent<StageSelectManager>();
        // The values after the fifth argument come in pairs of a time in seconds and an event
        // name. ToLeft and ToRight send TapOut and HeaderOut at 0, step the selection and set the
        // three stages at 0.25, bring the header and tap button back at 0.4, and send
        // ResetAnimator at the end (0.5). ToRightUnlock does the same over 1 second, with the
        // unlock events at 0 and 0.6.
        Anim(select, new RuntimeAnimatorController()
            .State("Idle")
            .State("ToLeft", 0.5f, "Idle", "ToLeft", "Idle", 0f, "TapOut", 0f, "HeaderOut", 0.25f, "SelectPrev", 0.25f, "SetLeftStage",
                0.25f, "SetCenterStageInNextUpdate", 0.25f, "SetRightStage", 0.4f, "HeaderIn", 0.4f, "TapIn", 0.5f, "ResetAnimator")
            .State("ToRight", 0.5f, "Idle", "ToRight", "Idle", 0f, "TapOut", 0f, "HeaderOut", 0.25f, "SelectNext", 0.25f, "SetLeftStage",
                0.25f, "SetCenterStageInNextUpdate", 0.25f, "SetRightStage", 0.4f, "HeaderIn", 0.4f, "TapIn", 0.5f, "ResetAnimator")
            .State("ToRightUnlock", 1f, "Idle", "ToRightUnlock", "Idle", 0f, "StartSelectedStageWiatUnlockAnimation", 0.5f, "SelectNext",
                0.5f, "SetLeftStage", 0.5f, "SetCenterStageInNextUpdate", 0.5f, "SetRightStage", 0.6f, "StartSelectedStageUnlockAnimation",
                1f, "ResetAnimator"));
        // Left and Right sit at x -20 and 20 on either side of Center.
        stageSelect.left = Obj("Left", select, "Untagged", -20f).transform;
        stageSelect.center = Obj("Center", select).transform;
        stageSelect.right = Obj("Right", select, "Untagged", 20f).transform;
        // Stage01 to Stage10 and the two question stages are built inactive, so Find and show skip
        // them while they stay off.
        stageSelect.stages = Enumerable.Range(1, 10).Select(i => Stage("Stage" + i.ToString("D2"), select, false)).ToArray();
        stageSelect.questionStages = new[] { Stage("QuestionStage0", select, false), Stage("QuestionStage1", select, false) };

        GameObject menu = Obj("MenuUI");
        MenuUIManager menuUI = menu.AddComponent<MenuUIManager>();
        // AllIn and AllInUnlock share these events: HeaderIn at 0.2, TapIn and ShareButtonIn at
        // 0.5, and StartUI at 1, the end of the one-second state.
        object[] allIn = { 0.2f, "HeaderIn", 0.5f, "TapIn", 0.5f, "ShareButtonIn", 1f, "StartUI" };
        Anim(menu, new RuntimeAnimatorController()
            .State("Idle")
            .State("AllIn", 1f, null, "AllIn", null, allIn)
            .State("AllInUnlock", 1f, null, "AllInUnlock", null, allIn)
            .State("AllOut", 0.5f, null, "AllOut", null, 0.5f, "ToGame")
            .State("Unlock", 0.5f, null, "Unlock", null, 0.5f, "UnlockGoRight"));
        // This CanvasGroup keeps its defaults here; Reachable reads its flags, so every menu
        // button stops taking clicks whenever it blocks.
        menu.AddComponent<CanvasGroup>();
        menuUI.startButton = Btn(menu, "StartButton", menuUI.EndUI);
        // The start button is built disabled, so "click StartButton" finds nothing until it is
        // enabled. Its Tap controller sends TapButtonEnable at the end of TapIn and
        // TapButtonDisable at the start of TapOut, on the object that also carries
        // TapAnimationEvent.
        menuUI.startButton.GetComponent<Button>().enabled = false;
        menuUI.startButton.AddComponent<TapAnimationEvent>();
        Anim(menuUI.startButton, InOut("Tap", "TapIn", "TapOut", "TapButtonEnable", "TapButtonDisable"));
        menuUI.leftButton = Btn(menu, "LeftButton", menuUI.OnLeftButton);
        menuUI.rightButton = Btn(menu, "RightButton", menuUI.OnRightButton);
        menuUI.systemButton = Btn(menu, "SystemButton", menuUI.OnStartSystemMenu);
        menuUI.shareButton = Btn(menu, "ShareButton", menuUI.OnShareButton);
        // The share button follows the same pattern: it starts disabled and gets ShareButtonEnable
        // at the end of its In state and ShareButtonDisable at the start of its Out state.
        menuUI.shareButton.GetComponent<Button>().enabled = false;
        menuUI.shareButton.AddComponent<ShareButtonAnimationEvent>();
        Anim(menuUI.shareButton, InOut("Share", "ShareIN", "ShareOUT", "ShareButtonEnable", "ShareButtonDisable"));
        menuUI.header = Obj("Header", menu);
        Anim(menuUI.header, InOut("Header", "HeaderIn", "HeaderOut", null, null));
        menuUI.stageNameImage = Img(menuUI.header, "StageName");
        menuUI.stageNumberImage = Img(menuUI.header, "StageNumber");
        menuUI.levelImage = Img(menuUI.header, "Level");
        // The sprite arrays use two-digit names, StageName01 to StageName10 and Level01 to
        // Level05.
        menuUI.stageNameSprites = Sprites("StageName", 10);
        menuUI.stageNumberSprites = Sprites("StageNumber", 10);
        menuUI.levelSprites = Sprites("Level", 5);
        menuUI.stageNameUnknownSprite = new Sprite("StageNameUnknown");

        GameObject system = Obj("SystemUI");
        SystemUIManager systemUI = system.AddComponent<SystemUIManager>();
        // While the state is SystemHidden, OnScreen hides the whole system menu. SystemOut returns
        // to SystemHidden after 0.3 seconds and sends OnEndSystemOutAnimation at that point;
        // CreditsOut goes back to SystemIdle.
        Anim(system, new RuntimeAnimatorController()
            .State("SystemHidden")
            .State("SystemIn", 0.3f, "SystemIdle", "SystemIn")
            .State("SystemIdle")
            .State("SystemOut", 0.3f, "SystemHidden", "SystemOut", null, 0.3f, "OnEndSystemOutAnimation")
            .State("Credits", 0.3f, null, "CreditsIn")
            .State("CreditsOut", 0.3f, "SystemIdle", "CreditsOut"));
        // Raycasts are off when the scene is built, so these buttons stay unreachable until
        // something turns blocksRaycasts on.
        system.AddComponent<CanvasGroup>().blocksRaycasts = false;
        systemUI.bgm = Obj("BgmToggle", system).AddComponent<Toggle>();
        systemUI.se = Obj("SeToggle", system).AddComponent<Toggle>();
        // A button built with a null action gets only the click effect here.
        systemUI.endButtonObject = Btn(system, "EndingButton", null);
        Btn(system, "CreditsButton", systemUI.StartCredit);
        Btn(system, "CreditsCloseButton", systemUI.EndCredit);
        Btn(system, "CloseButton", systemUI.EndSystemMenu);

        Obj("MenuManager").AddComponent<MenuManager>();
        GameManagerObject(false);
    }

    static void Game()
    {
        GameManagerObject(true);
        Obj("AnimalManager").AddComponent<AnimalManager>();

        StageSettings settings = Obj("StageSettings").AddComponent<StageSettings>();
        settings.csvFile = "StageSettings";
        // Stage settings are loaded from a URL only when STAGE_SETTINGS_URL is set and not empty;
        // otherwise loadFromUrl is false and the "StageSettings" CSV name is what is left.
        settings.url = Environment.GetEnvironmentVariable("STAGE_SETTINGS_URL");
        settings.loadFromUrl = !string.IsNullOrEmpty(settings.url);

        CameraSettings cameraSettings = Obj("CameraSettings").AddComponent<CameraSettings>();
        cameraSettings.overrideCameraSettings = true;
        cameraSettings.swipeRotationAngle = 0.2f;
        cameraSettings.flickFriction = 200f;

        // Obj takes a name, a parent, a tag and a local x, y, z. The camera is tagged MainCamera,
        // the tag Camera.main looks up in Show.
        GameObject camera = Obj("MainCamera", null, "MainCamera", 0f, 14f, -40f);
        camera.AddComponent<Camera>().orthographicSize = 8f;
        camera.AddComponent<CameraMovement>();
        camera.AddComponent<PlayerTouch>().touchTreeAC = new AudioClip("TouchTree", 0.3f);
        camera.AddComponent<AudioSource>();
        Obj("MainCameraPos", null, "MainCameraPos", 0f, 5f, -20f);
        // A wide flat collider 6 units down, tagged DeathFloor.
        Obj("DeathFloor", null, "DeathFloor", 0f, -6f).AddComponent<BoxCollider>().size = new Vector3(200f, 1f, 200f);
        Obj("ScoreEffectTarget", null, "ScoreEffectTarget", 0f, 12f, -5f);

        GameObject startObject = Obj("StartUI");
        StartUIManager start = startObject.AddComponent<StartUIManager>();
        start.missionObject = Obj("Mission", startObject);
        start.missionObject.AddComponent<MissioinUIAnimationEvent>();
        // MissionIn plays for 1 second, reaches MissionIdle and sends OnMissionInFinished at its
        // end; MissionOut takes 0.5 seconds back to MissionHidden and sends OnMissionOutFinished.
        Anim(start.missionObject, new RuntimeAnimatorController()
            .State("MissionHidden")
            .State("MissionIn", 1f, "MissionIdle", "MissionIn", null, 1f, "OnMissionInFinished")
            .State("MissionIdle")
            .State("MissionOut", 0.5f, "MissionHidden", "MissionOut", null, 0.5f, "OnMissionOutFinished"));
        start.startButton = Btn(start.missionObject, "MissionStartButton", null);
        // Panel fills only the fields StartUIManager declares, with the objects created under
        // Mission.
        Panel(start, start.missionObject);

        GameObject headerObject = Obj("HeaderUI");
        HeaderUIManager header = headerObject.AddComponent<HeaderUIManager>();
        Anim(headerObject, new RuntimeAnimatorController().State("HeaderHidden", 0f, null, "HeaderOut").State("HeaderIn", 0f, null, "HeaderIn"));
        headerObject.AddComponent<AudioSource>();
        // ScoreScale lasts 0.2 seconds and falls back to ScoreIdle; the other states are entered
        // only by their triggers.
        header.currentScoreAnimator = Anim(Obj("CurrentScore", headerObject), new RuntimeAnimatorController()
            .State("ScoreIdle", 0f, null, "ScoreIdle")
            .State("ScoreScale", 0.2f, "ScoreIdle", "ScoreScale")
            .State("ScoreClear", 0f, null, "ScoreClear"));
        header.scoreEffect = Prefab("HeaderScoreEffect");
        header.scoreEffectLocator = Obj("ScoreEffectLocator", headerObject).transform;
        header.scoreEffectSE = new AudioClip("ScoreUp", 0.3f);
        Panel(header, headerObject);
        Btn(headerObject, "PauseButton", header.OnPauseButton);

        GameObject pauseObject = Obj("PauseUI");
        PauseUIManager pause = pauseObject.AddComponent<PauseUIManager>();
        Anim(pauseObject, InOut("Stop", "StopIn", "StopOut", null, null));
        pauseObject.AddComponent<CanvasGroup>();
        pause.resumeButton = Btn(pauseObject, "ResumeButton", pause.Resume).GetComponent<Button>();
        Panel(pause, pauseObject);

        GameObject successObject = Obj("SuccessUI");
        SuccessUIManager success = successObject.AddComponent<SuccessUIManager>();
        GameObject successPanel = Obj("SuccessPanel", successObject);
        success.successAnimator = Anim(successPanel, new RuntimeAnimatorController()
            .State("SuccessHidden", 0f, null, "SuccessOut")
            .State("SuccessIn", 0.5f, "SuccessIdle", "SuccessIn")
            .State("SuccessIdle")
            .State("SuccessEnd", 0f, null, "SuccessEnd"));
        Panel(success, successPanel);
        GameObject successChoice = Obj("Choice", successObject);
        // InOut returns the controller, so one more state can be chained on: ChoiceEnd, which goes
        // straight to ChoiceHidden.
        success.choiceAnimator = Anim(successChoice, InOut("Choice", "ChoiceIn", "ChoiceOut", null, null)
            .State("ChoiceEnd", 0f, "ChoiceHidden", "ChoiceEnd"));
        success.nextButton = Btn(successChoice, "NextButton", null);
        success.quitButton = Btn(successChoice, "QuitButton", null);
        success.tapButton = Btn(successChoice, "TapButton", null);
        success.shareButton = Btn(successChoice, "ShareButton", null);

        // The failure panel is built the same way here and in the Failure01 scene.
        FailureUI();

        GameObject debugObject = Obj("DebugWindow");
        DebugWindowManager debug = debugObject.AddComponent<DebugWindowManager>();
        debug.immortalToggle = Obj("ImmortalToggle", debugObject).AddComponent<Toggle>();
        // The listener ignores the new value and calls SetImmortal on any change.
        debug.immortalToggle.onValueChanged.AddListener(value => debug.SetImmortal());
        debug.clearedStageSlider = Obj("ClearedStageSlider", debugObject).AddComponent<Slider>();
        debug.clearedStageText = Obj("ClearedStageText", debugObject).AddComponent<Text>();
        debug.clearedLevelSlider = Obj("ClearedLevelSlider", debugObject).AddComponent<Slider>();
        debug.clearedLevelText = Obj("ClearedLevelText", debugObject).AddComponent<Text>();
        debug.setClearedStageAndLevelButton = Btn(debugObject, "SetClearedButton", null).GetComponent<Button>();
        Btn(debugObject, "DeleteSaveButton", debug.DeleteSaveData);
        Btn(debugObject, "ForceClearButton", debug.ForceClear);
        GameObject swipe = Obj("SwipeSlider", debugObject);
        swipe.AddComponent<Slider>();
        // SwipeRotationAngleSlider's text field holds a GameObject; its Text component is added on
        // the next line.
        swipe.AddComponent<SwipeRotationAngleSlider>().text = Obj("SwipeLabel", debugObject);
        swipe.GetComponent<SwipeRotationAngleSlider>().text.AddComponent<Text>();
        MyDebug myDebug = debugObject.AddComponent<MyDebug>();
        myDebug.debug = true;
        myDebug.debugText = Obj("DebugText", debugObject).AddComponent<Text>();
    }

    static void Failure01()
    {
        Failure01Manager failure = Obj("Failure01Manager").AddComponent<Failure01Manager>();
        failure.gameObject.AddComponent<AudioSource>();
        failure.failureAC = new AudioClip("Failure", 1f);
        // The animal locator sits 2 units up, and this scene gets its own set of animal prefabs.
        failure.animalLocator = Obj("AnimalLocator", null, "Untagged", 0f, 2f).transform;
        failure.animals = Animals();
        Obj("MainCamera", null, "MainCamera", 0f, 3f, -10f).AddComponent<Camera>();
        FailureUI();
    }

    static void End()
    {
        Obj("EndManager").AddComponent<EndManager>();
        GameObject ui = Obj("EndUI");
        EndUIManager end = ui.AddComponent<EndUIManager>();
        ui.AddComponent<ButtonEffect>();
        end.endButton = Obj("EndButton", ui).AddComponent<Button>();
        end.endFinishedChecker = Obj("EndFinishedChecker", ui);
        // The end-finished checker starts inactive and is handed to ActivatesAtEnd on the 8-second
        // EndingPlay state.
        end.endFinishedChecker.SetActive(false);
        GameObject ending = Obj("Ending");
        Anim(ending, new RuntimeAnimatorController()
            .State("EndingPlay", 8f, "EndingFinished").ActivatesAtEnd(end.endFinishedChecker)
            .State("EndingFinished"));
        Img(ending, "EndingImage", new Sprite("Ending"));
    }

    // The GameManager object: disabled in the menu until LoadGame enables it, enabled in the game scene.
    static void GameManagerObject(bool enabled)
    {
        GameObject g = Obj("GameManager", null, "GameManager");
        GameManager game = g.AddComponent<GameManager>();
        game.enabled = enabled;
        g.AddComponent<CameraInitializer>();
        g.AddComponent<AudioSource>();
        g.AddComponent<AudioSourceUtil>().audioType = AudioSourceUtil.AudioType.SE;
        game.waitTimeAfterClearChoiceForEnding = 0.5f;
        game.waitTimeAfterClearChoiceForMenu = 0.5f;
        game.waitTimeAfterFailure02ChoiceForMenu = 0.5f;
        game.successAC = new AudioClip("Success", 2f);
        game.mistapAC = new AudioClip("Mistap", 1f);
        game.failureAC = new AudioClip("Failure", 1f);
        // The game's stage prefabs are built active, unlike the inactive display stages in the
        // menu.
        game.stagePrefabs = Enumerable.Range(1, 10).Select(i => Host.Prefab(Stage("Stage" + i.ToString("D2"), null, true))).ToArray();
        game.animals = Animals();
    }

    // A stage: an island (Ground) with three trees (Tree layer), each with two spawn points.
    static GameObject Stage(string name, GameObject parent, bool active)
    {
        GameObject stage = Obj(name, parent);
        // A comma-joined list of state names, passed as the fifth argument to each looping state.
        string idle = "Idle,StageLoop,StageLoopLocked,StageIdleLocked";
        Anim(stage, new RuntimeAnimatorController()
            .State("Idle")
            .State("StageLoop", 0f, null, "StageLoop", idle)
            .State("StageLoopLocked", 0f, null, "StageLoopUnlock", idle)
            .State("StageIdleLocked", 0f, null, "StageIdleLocked", idle)
            .State("StageUnlock", 1.5f, "StageLoop", "StageUnlock", null, 1.5f, "OnEndUnlock"));
        stage.AddComponent<StageAnimationManager>();
        Obj("Island", stage, "Ground").AddComponent<BoxCollider>().size = new Vector3(14f, 1f, 6f);
        for (int t = 0; t < 3; t++)
        {
            // The trees stand at x = 3t - 3, giving -3, 0 and 3. Each has spawn points 0.9 to
            // either side, 2.5 above and 1 toward the camera, so a stage has six AnimalSpawn
            // points.
            GameObject tree = Obj("Tree" + t, stage, "Untagged", 3f * t - 3f, 2.5f);
            tree.layer = TreeLayer;
            tree.AddComponent<BoxCollider>().size = new Vector3(0.6f, 4f, 0.6f);
            Obj("Spawn" + t + "L", tree, "AnimalSpawn", -0.9f, 2.5f, -1f);
            Obj("Spawn" + t + "R", tree, "AnimalSpawn", 0.9f, 2.5f, -1f);
        }
        // The stage is switched on or off only after all its children exist.
        stage.SetActive(active);
        return stage;
    }

    static GameObject[] Animals()
    {
        // There is one prefab per Cats name, in the same order as Panel's catSprites, so index i
        // gives both the animal and its sprite.
        return Cats.Select(name =>
        {
            GameObject animal = Obj(name, null, "Animal");
            animal.layer = AnimalLayer;
            AnimalController controller = animal.AddComponent<AnimalController>();
            controller.animalName = name;
            controller.growingTouchEffect = Prefab("GrowingTouchEffect");
            controller.ripeEffect = Prefab("RipeEffect");
            controller.harvestEffect = Prefab("HarvestEffect");
            controller.splashdownEffect = Prefab("SplashdownEffect");
            controller.scoreEffect = Prefab("ScoreEffect");
            controller.scoreEffect.AddComponent<ScoreEffect>().moveAC = new AudioClip("ScoreMove", 0.5f);
            controller.scoreEffect.AddComponent<ParticleSystem>();
            controller.scoreEffect.AddComponent<AudioSource>();
            controller.growingAC = new AudioClip("Growing", 1f);
            controller.ripeAC = new AudioClip("Ripe", 0.5f);
            controller.rightHarvestAC = new AudioClip("Harvest", 0.5f);
            controller.ignoreAC = new AudioClip("Ignore", 0.3f);
            controller.fallAC = new AudioClip("Fall", 0.5f);
            controller.boundAC = new AudioClip("Bound", 0.3f);
            controller.waterAC = new AudioClip("Water", 1f);
            animal.AddComponent<Rigidbody>().useGravity = false;
            animal.AddComponent<AudioSource>();
            // Grow lasts 2 seconds, sends Grown at its end and moves on to Ripe; Fail is reached
            // only by its trigger.
            Anim(animal, new RuntimeAnimatorController()
                .State("Grow", 2f, "Ripe", null, null, 2f, "Grown")
                .State("Ripe")
                .State("Fail", 0f, null, "Fail"));
            // The root has no collider, so the Body sphere is the Collider that Show's
            // GetComponentInChildren finds; Body shares the root's tag and layer.
            GameObject body = Obj("Body", animal, "Animal");
            body.layer = AnimalLayer;
            body.AddComponent<SphereCollider>().radius = 0.6f;
            body.AddComponent<Renderer>();
            Obj("EffectPos", animal, "EffectPos", 0f, 0f, -1f);
            return Host.Prefab(animal);
        }).ToArray();
    }

    static void FailureUI()
    {
        GameObject g = Obj("FailureUI");
        FailureUIManager failure = g.AddComponent<FailureUIManager>();
        GameObject panel = Obj("FailurePanel", g);
        failure.failureAnimator = Anim(panel, new RuntimeAnimatorController()
            .State("FailureHidden", 0f, null, "FailureOut")
            .State("FailureSeaIn", 1f, "FailureIdle", "FailureSeaIn")
            .State("FailureMissIn", 1f, "FailureIdle", "FailureMissIn")
            .State("FailureIdle", 0f, null, "FailureIdle"));
        Panel(failure, panel);
        GameObject choice = Obj("Choice", g);
        failure.choiceAnimator = Anim(choice, InOut("Choice", "ChoiceIn", "ChoiceOut", null, null));
        failure.retryButton = Btn(choice, "RetryButton", null);
        failure.quitButton = Btn(choice, "QuitButton", null);
        failure.shareButton = Btn(choice, "ShareButton", null);
    }

    // The cat layouts, score digits and stage and level images that the mission, header, pause, success
    // and failure panels share, each set where the manager has the field.
    static void Panel(MonoBehaviour manager, GameObject container)
    {
        // For n from 1 to 6, CatsN holds the images Cat1 to CatN; a layout for three cats, for
        // example, has Cat1, Cat2 and Cat3.
        for (int n = 1; n <= 6; n++)
        {
            GameObject root = Obj("Cats" + n, container);
            // Set calls the lambda at once, so the captured n and root are those of this pass, and
            // the images are created only if the manager has the field.
            Set(manager, "cat" + n + "ImageRoot", () => root);
            Set(manager, "cat" + n + "Images", () => Enumerable.Range(1, n).Select(i => Img(root, "Cat" + i)).ToArray());
        }
        Set(manager, "catSprites", () => Cats.Select(c => new Sprite(c)).ToArray());
        Set(manager, "numberSprites", () => Enumerable.Range(0, 10).Select(i => new Sprite("Number" + i)).ToArray());
        Set(manager, "currentScoreObjects", () => Digits(container, "Score"));
        Set(manager, "clearScoreObjects", () => Digits(container, "ClearScore"));
        Set(manager, "stageImage", () => Img(container, "Stage"));
        Set(manager, "stageSprites", () => Sprites("Stage", 10));
        Set(manager, "levelImage", () => Img(container, "Level"));
        Set(manager, "levelSprites", () => Sprites("Level", 5));
    }

    static void Set(object target, string field, Func<object> value)
    {
        // GetField with a name alone finds only public fields. When the field is missing, nothing
        // is set and the value is never built, so no objects are made for it.
        FieldInfo f = target.GetType().GetField(field);
        if (f != null) f.SetValue(target, value());
    }

    // Three digit objects, the lowest first.
    static GameObject[] Digits(GameObject parent, string name)
    {
        return Enumerable.Range(0, 3).Select(i => Img(parent, name + i).gameObject).ToArray();
    }

    // ---- the prototype ----

    static void PrototypeTitle()
    {
        Obj("TitleSceneManager").AddComponent<TitleSceneManager>().touchEffect = Prefab("TouchEffect");
        Obj("MainCamera", null, "MainCamera", 0f, 0f, -10f).AddComponent<Camera>();
        GameObject logo = Obj("TitleLogo");
        // TitlePressed is reached by the "Pressed" trigger and has no length.
        Anim(logo, new RuntimeAnimatorController().State("TitleIdle").State("TitlePressed", 0f, null, "Pressed"));
        logo.AddComponent<TitleAnimationController>();
        Img(logo, "TitleImage", new Sprite("TitleLogo"));
    }

    static void Level01()
    {
        Obj("GameSequenceManager").AddComponent<GameSequenceManager>().initialStep = GameSequenceManager.STEP.START;
        Obj("TouchManager").AddComponent<TouchManager>();
        GameObject camera = Obj("MainCamera", null, "MainCamera", 0f, 5f, -20f);
        camera.AddComponent<Camera>().orthographicSize = 8f;
        camera.AddComponent<OldPlayerTouch>();

        OldAnimalManager animals = Obj("OldAnimalManager").AddComponent<OldAnimalManager>();
        // The prototype has one right animal and one wrong animal, and the AnimalSettings below
        // get the same arrays.
        animals.rightAnimals = new[] { OldAnimal("CatWhite") };
        animals.wrongAnimals = new[] { OldAnimal("CatBlack") };
        animals.growingTouchEffect = Prefab("GrowingTouchEffect");
        animals.grownEffect = Prefab("GrownEffect");
        animals.harvestEffect = Prefab("HarvestEffect");
        animals.missHarvestEffect = Prefab("MissHarvestEffect");
        animals.scoreEffect = Prefab("ScoreEffect");
        animals.scoreEffect.AddComponent<OldScoreEffect>();

        AnimalSettings settings = Obj("AnimalSettings").AddComponent<AnimalSettings>();
        settings.overrideAnimalSettings = true;
        settings.averageSpawnTime = 1f;
        settings.spawnRightAnimalProbability = 0.7f;
        settings.grownTime = 2f;
        settings.fallingTime = 3f;
        settings.rightAnimals = animals.rightAnimals;
        settings.wrongAnimals = animals.wrongAnimals;

        // The spawn points form a 3-by-2 grid: i % 3 gives x -3, 0 or 3, and i / 3 gives y 4 or 7,
        // so i = 4 sits at (0, 7).
        for (int i = 0; i < 6; i++) Obj("Spawn" + i, null, "AnimalSpawn", 3f * (i % 3) - 3f, 4f + 3f * (i / 3));
        Obj("ScoreEffectTarget", null, "ScoreEffectTarget", 0f, 11f);

        GameObject ui = Obj("UI");
        ScoreManager score = ui.AddComponent<ScoreManager>();
        score.image10 = Img(ui, "Score10");
        score.image01 = Img(ui, "Score01");
        score.numberSprites = Enumerable.Range(0, 10).Select(i => new Sprite("Number" + i)).ToArray();
        OldStartText target = ui.AddComponent<OldStartText>();
        target.image10 = Img(ui, "Target10");
        target.image01 = Img(ui, "Target01");
        // The target images share the score's number sprites.
        target.numberSprites = score.numberSprites;
    }

    static GameObject OldAnimal(string name)
    {
        GameObject animal = Obj(name, null, "Animal");
        animal.layer = AnimalLayer;
        animal.AddComponent<OldAnimalController>();
        animal.AddComponent<SphereCollider>().radius = 0.6f;
        animal.AddComponent<Rigidbody>().useGravity = false;
        animal.AddComponent<Renderer>();
        return Host.Prefab(animal);
    }

    static void PrototypeResult(bool success)
    {
        GameSequenceManager sequence = Obj("GameSequenceManager").AddComponent<GameSequenceManager>();
        sequence.initialStep = success ? GameSequenceManager.STEP.SUCCESS : GameSequenceManager.STEP.FAILURE;
        GameObject ui = Obj(success ? "SuccessUI" : "FailureUI");
        Img(ui, "Result", new Sprite(success ? "Success" : "Failure"));
        if (success)
        {
            // These prototype buttons get no click effect. NextButton calls SetNextLevel and then
            // sequence.ToGame, in the order the listeners were added.
            GameObject next = Btn(ui, "NextButton", ui.AddComponent<NextLevelButton>().SetNextLevel, false);
            next.GetComponent<Button>().onClick.AddListener(sequence.ToGame);
        }
        Btn(ui, "RetryButton", sequence.ToGame, false);
        Btn(ui, "TitleButton", sequence.ToTitle, false);
    }

    // ---- helpers ----

    static GameObject Obj(string name, GameObject parent = null, string tag = "Untagged", float x = 0f, float y = 0f, float z = 0f)
    {
        GameObject g = new GameObject(name) { tag = tag };
        // The parent is set with world position not kept, so the localPosition set next is
        // relative to the parent.
        if (parent != null) g.transform.SetParent(parent.transform, false);
        g.transform.localPosition = new Vector3(x, y, z);
        return g;
    }

    static GameObject Prefab(string name) { return Host.Prefab(Obj(name)); }

    static Image Img(GameObject parent, string name, Sprite sprite = null)
    {
        Image image = Obj(name, parent).AddComponent<Image>();
        image.sprite = sprite;
        return image;
    }

    static Sprite[] Sprites(string name, int count)
    {
        return Enumerable.Range(1, count).Select(i => new Sprite(name + i.ToString("D2"))).ToArray();
    }

    // A button that plays the common click effect and sound (ButtonEffect) before its own action.
    static GameObject Btn(GameObject parent, string name, UnityAction onClick, bool clickEffect = true)
    {
        GameObject g = Obj(name, parent);
        Button button = g.AddComponent<Button>();
        // With clickEffect false, no ButtonEffect is added at all; with a null action, the effect
        // is the button's only listener.
        if (clickEffect) button.onClick.AddListener(g.AddComponent<ButtonEffect>().PlayButtonClickedEffect);
        if (onClick != null) button.onClick.AddListener(onClick);
        return g;
    }

    static Animator Anim(GameObject g, RuntimeAnimatorController controller)
    {
        Animator animator = g.AddComponent<Animator>();
        animator.runtimeAnimatorController = controller;
        return animator;
    }

    // Hidden, then in (sending enable at its end), idle, and out (sending disable at its start).
    static RuntimeAnimatorController InOut(string name, string inTrigger, string outTrigger, string enable, string disable)
    {
        // Every state lasts 0.3 seconds. A null enable or disable passes an empty event list, so
        // that state sends no event.
        return new RuntimeAnimatorController()
            .State(name + "Hidden")
            .State(name + "In", 0.3f, name + "Idle", inTrigger, null, enable == null ? new object[0] : new object[] { 0.3f, enable })
            .State(name + "Idle")
            .State(name + "Out", 0.3f, name + "Hidden", outTrigger, null, disable == null ? new object[0] : new object[] { 0f, disable });
    }
}
