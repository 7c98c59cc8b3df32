/*
 * End-to-end tests that play the whole game through a Play session. Do runs host commands such as
 * wait, click, tap, swipe, toggle and slide and returns the text they produce, Show returns a
 * snapshot of scenes, images, buttons, sounds and animals, and Prefs returns the saved key=value
 * lines. Tests seed progress with the save argument, reach the menu or a round with ToMenu,
 * EnterGame and StartRound, and find animals by regular expression through TapAnimal. Each test
 * owns its Play in a using block, and a second Play opened on the first one's DataPath sees what
 * the first one saved.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using Xunit;

public class JobTests
{
    /// <summary>
    /// At 1.9 seconds the logo is still showing and by 2.4 seconds the title is, so the switch
    /// falls between those times; by then the title has also started the BGM with its intro and
    /// loop clips.
    /// </summary>
    [Fact]
    public void LogoWaitsThenTitleStartsTheMusic()
    {
        using (Play play = new Play())
        {
            Assert.Contains("scene: Scenes/Logo", play.Do("wait 1.9", "show"));
            string shown = play.Do("wait 0.5", "show");
            Assert.Contains("scene: Scenes/Title", shown);
            Assert.Contains("bgm playing", shown);
            Assert.Contains("heard: BgmIntro, BgmLoop", shown);
        }
    }

    /// <summary>
    /// The first StartButton click at 2.5 seconds only skips the title's intro to its loop
    /// animation while the scene stays Title; a second click plus 1.5 seconds of fade is needed to
    /// reach the menu.
    /// </summary>
    [Fact]
    public void TitlePressSkipsTheIntroThenFadesToTheMenu()
    {
        using (Play play = new Play())
        {
            string shown = play.Do("wait 2.5", "click StartButton", "wait 0.1", "show");
            Assert.Contains("animator TitleUI: UITitleLoop", shown);
            Assert.Contains("scene: Scenes/Title", shown);
            Assert.Contains("scene: Scenes/Menu", play.Do("click StartButton", "wait 1.5", "show"));
        }
    }

    /// <summary>
    /// Stage 1 starts selected and unlocked; one step right shows stage 2 as unknown, with its
    /// number but no level, Start or Share button, because it is locked.
    /// </summary>
    [Fact]
    public void CarouselMovesWrapsAndHidesLockedStages()
    {
        using (Play play = new Play())
        {
            string shown = play.ToMenu().Show();
            Assert.Contains("image MenuUI/Header/StageName: StageName01", shown);
            Assert.Contains("image MenuUI/Header/Level: Level01", shown);
            Assert.Contains("button MenuUI/StartButton: takes clicks", shown);

            shown = play.Do("click RightButton", "wait 1", "show");
            Assert.Contains("image MenuUI/Header/StageName: StageNameUnknown", shown);
            Assert.Contains("image MenuUI/Header/StageNumber: StageNumber02", shown);
            Assert.DoesNotContain("Header/Level", shown);
            Assert.DoesNotContain("MenuUI/StartButton", shown);
            Assert.DoesNotContain("MenuUI/ShareButton", shown);

            // Two left steps from stage 2 go 2 to 1 to 10, so the carousel wraps at the low end;
            // the swipe from x 500 to x 200 in 0.1 seconds then moves one stage forward, wrapping
            // 10 back to 1.
            Assert.Contains("StageNumber: StageNumber10", play.Do("click LeftButton", "wait 1", "click LeftButton", "wait 1", "show"));
            shown = play.Do("swipe 500 600 200 600 0.1", "wait 1", "show");
            Assert.Contains("image MenuUI/Header/StageName: StageName01", shown);
            Assert.Contains("button MenuUI/StartButton: takes clicks", shown);
        }
    }

    /// <summary>
    /// The patterns are regular expressions, so the parentheses of (Clone) are escaped; a white cat
    /// that is ripe or already falling is the stage 1 mission's cat, while black and tabby cats are
    /// wrong taps.
    /// </summary>
    const string RipeRight = "CatWhite\\(Clone\\) (RIPE|FALLING)";
    const string RipeWrong = "Cat(Black|Tabby)\\(Clone\\) (RIPE|FALLING)";
    /// <summary>
    /// Stage index 0 with levels 0 to 3 cleared and the start level at 5, so one more clear
    /// finishes the fifth and last level of that stage.
    /// </summary>
    static readonly string[] FourLevelsCleared =
        { "levelClearState_0_0=1", "levelClearState_0_1=1", "levelClearState_0_2=1", "levelClearState_0_3=1", "playStartLevel_0=5" };

    [Fact]
    public void ClearingAStagesLastLevelUnlocksTheNextOnTheNextMenuVisit()
    {
        using (Play play = new Play(save: FourLevelsCleared))
        {
            // ForceClearButton clears the level without any taps, leaving the success screen to be
            // checked after 5 seconds.
            play.StartRound().Do("click ForceClearButton", "wait 5");
            string shown = play.Show();
            Assert.Contains("button SuccessUI/Choice/TapButton: takes clicks", shown);
            Assert.DoesNotContain("NextButton", shown);

            // Back on the menu the carousel first shows stage 1 and within 5 more seconds moves to
            // stage 2, which is now unlocked and startable.
            shown = play.Do("click TapButton", "wait 2", "show");
            Assert.Contains("scene: Scenes/Menu", shown);
            Assert.Contains("animator StageSelect/Center/Stage01", shown);
            shown = play.Do("wait 5", "show");
            Assert.Contains("animator StageSelect/Center/Stage02: StageLoop", shown);
            Assert.Contains("image MenuUI/Header/StageName: StageName02", shown);
            Assert.Contains("button MenuUI/StartButton: takes clicks", shown);
            // GetStageUnlockStates is passed 2 while the saved key is stageUnlockState_1, so save
            // keys count stages from 0.
            Assert.True(SequenceManager.Instance.GetStageUnlockStates(2));

            play.Do("click SystemButton", "wait 0.5", "click CloseButton", "wait 0.5");
            Assert.Contains("stageUnlockState_1=1", play.Prefs);
            Assert.Contains("stageSelection=2", play.Prefs);
        }
    }

    /// <summary>
    /// Stage 2 is locked, so it shows no StartButton and the click falls through, leaving the menu
    /// in place.
    /// </summary>
    [Fact]
    public void StartButtonStartsTheSelectedStageAtItsStartLevel()
    {
        using (Play play = new Play(save: "playStartLevel_0=3"))
        {
            Assert.Contains("nothing took the click", play.ToMenu().Do("click RightButton", "wait 1", "click StartButton"));
            Assert.Contains("scene: Scenes/Menu", play.Do("wait 2", "show"));

            // The Game scene loads after 1.5 seconds, but the camera reaches its start position at
            // (0, 5, -20) only after 2 more; level 3 of stage 1 then asks for a clear score of 4.
            string shown = play.Do("click LeftButton", "wait 1", "click StartButton", "wait 1.5", "show");
            Assert.Contains("scene: Scenes/Game", shown);
            Assert.DoesNotContain("camera at (0.0, 5.0, -20.0)", shown);
            shown = play.Do("wait 2", "show");
            Assert.Contains("camera at (0.0, 5.0, -20.0)", shown);
            Assert.Contains("image StartUI/Mission/Cats1/Cat1: CatWhite", shown);
            Assert.Equal(4, Play.Digits(shown, "StartUI/Mission/ClearScore"));
            Assert.Contains("button StartUI/Mission/MissionStartButton: takes clicks", shown);
            Assert.Contains("image HeaderUI/Level: Level03", play.Do("click MissionStartButton", "wait 1", "show"));
        }
    }

    /// <summary>
    /// clearCount=1 marks one full clear, which is what lets EndingButton appear; while the system
    /// menu is open the menu's StartButton takes no clicks.
    /// </summary>
    [Fact]
    public void SystemMenuMutesSavesShowsCreditsAndTheEnding()
    {
        using (Play play = new Play(save: "clearCount=1"))
        {
            string shown = play.ToMenu().Do("click SystemButton", "wait 0.5", "toggle BgmToggle", "toggle SeToggle", "show");
            Assert.Contains("bgm muted: yes, se muted: yes", shown);
            Assert.Contains("button SystemUI/EndingButton: takes clicks", shown);
            Assert.Contains("button MenuUI/StartButton: no clicks", shown);
            Assert.Contains("animator SystemUI: Credits", play.Do("click CreditsButton", "wait 0.5", "show"));
            Assert.Contains("animator SystemUI: SystemIdle", play.Do("click CreditsCloseButton", "wait 0.5", "show"));

            // The mute settings are read from Prefs after the system menu closes; the swipe
            // afterwards is a plain carousel move to locked stage 2.
            shown = play.Do("click CloseButton", "wait 0.5", "show");
            Assert.Contains("bgmEnabled=0", play.Prefs);
            Assert.Contains("seEnabled=0", play.Prefs);
            Assert.Contains("button MenuUI/StartButton: takes clicks", shown);
            Assert.Contains("StageNumber: StageNumber02", play.Do("swipe 500 600 200 600 0.1", "wait 1", "show"));

            Assert.Contains("scene: Scenes/End", play.Do("click SystemButton", "wait 0.5", "click EndingButton", "wait 2", "show"));
        }
    }

    [Fact]
    public void EndingButtonStaysHiddenBeforeAFullClear()
    {
        using (Play play = new Play())
        {
            Assert.DoesNotContain("EndingButton", play.ToMenu().Do("click SystemButton", "wait 0.5", "show"));
        }
    }

    /// <summary>
    /// ShareButton is clicked twice with no wait in between, yet only one share sheet may open,
    /// which Assert.Single checks; the sheet text ends with the path of the screenshot written
    /// under DataPath/images, which must not be empty.
    /// </summary>
    [Fact]
    public void ShareCapturesAScreenshotAndHandsOnTheText()
    {
        using (Play play = new Play())
        {
            string log = play.ToMenu().Do("click ShareButton", "click ShareButton", "wait 2");
            string image = Path.Combine(play.DataPath, "images", "image.png");
            Assert.Contains("Share sheet: Level 01 / ボンボン島 #きになる猫 | http://catgames.example/kineco | " + image, log);
            Assert.Single(System.Text.RegularExpressions.Regex.Matches(log, "Share sheet"));
            Assert.True(new FileInfo(image).Length > 0);
        }
    }

    /// <summary>
    /// Tapping a cat that is still growing plays the Ignore sound and leaves the score at 0; a ripe
    /// right cat gives one point and a score effect.
    /// </summary>
    [Fact]
    public void RoundSpawnsGrowsAndHarvestsRightCats()
    {
        using (Play play = new Play())
        {
            play.StartRound();
            Assert.True(play.TapAnimal("CatWhite\\(Clone\\) GROWNING"));
            string shown = play.Do("wait 1", "show");
            Assert.Contains("heard: Ignore", shown);
            Assert.Equal(0, Play.Digits(shown, "HeaderUI/Score"));

            Assert.True(play.TapAnimal(RipeRight));
            shown = play.Do("wait 1", "show");
            Assert.Equal(1, Play.Digits(shown, "HeaderUI/Score"));
            Assert.Contains("effect ScoreEffect(Clone)", shown);
        }
        // Animals that reach the sea before their release delay free their spawn points too, so spawning goes on.
        using (Play play = new Play())
        {
            play.ToMenu().Do("click StartButton", "wait 3");
            // Each animal's releaseTimeAfterFaliling is set to 3 seconds before MissionStartButton
            // starts the round, and ImmortalToggle keeps misses from ending it, so after 40
            // seconds the output must still show animals growing.
            foreach (var animal in GameManager.Instance.animals) animal.GetComponent<AnimalController>().releaseTimeAfterFaliling = 3f;
            play.Do("click MissionStartButton", "toggle ImmortalToggle", "wait 40", "show");
            Assert.Contains("Growing", play.Do("wait 5", "show"));
        }
    }

    /// <summary>
    /// Two right cats meet level 1's target of 2, so after 5 seconds the success panel shows score
    /// 2, stage 1, level 1 and the white cat.
    /// </summary>
    [Fact]
    public void ClearingALevelSavesItAndOffersTheNextLevel()
    {
        using (Play play = new Play())
        {
            play.StartRound();
            Assert.True(play.TapAnimal(RipeRight));
            Assert.True(play.TapAnimal(RipeRight));
            string shown = play.Do("wait 5", "show");
            Assert.Equal(2, Play.Digits(shown, "SuccessUI/SuccessPanel/Score"));
            Assert.Contains("image SuccessUI/SuccessPanel/Stage: Stage01", shown);
            Assert.Contains("image SuccessUI/SuccessPanel/Level: Level01", shown);
            Assert.Contains("image SuccessUI/SuccessPanel/Cats1/Cat1: CatWhite", shown);
            Assert.Contains("levelClearState_0_0=1", play.Prefs);
            // The save now marks stage index 0 level index 0 cleared and moves playStartLevel_0 to
            // 2.
            Assert.Contains("playStartLevel_0=2", play.Prefs);

            // NextButton goes to level 2, whose clear score is 3; quitting after a forced clear
            // there shows an interstitial ad before the menu returns.
            shown = play.Do("click NextButton", "wait 3", "show");
            Assert.Equal(3, Play.Digits(shown, "StartUI/Mission/ClearScore"));
            Assert.Contains("Ad: interstitial shown",
                play.Do("click MissionStartButton", "wait 1", "click ForceClearButton", "wait 5", "click QuitButton", "wait 2"));
            Assert.Contains("scene: Scenes/Menu", play.Show());
        }
    }

    [Fact]
    public void ClearingTheLastStageFadesIntoTheEndingAndCountsAFullClear()
    {
        string[] save = new string[46];
        // Each i from 0 to 44 gives stage i / 5 and level i % 5, for example i = 7 gives
        // levelClearState_1_2=1, so stages 0 to 8 are fully cleared and stage 9 starts at its last
        // level.
        for (int i = 0; i < 45; i++) save[i] = "levelClearState_" + (i / 5) + "_" + (i % 5) + "=1";
        save[45] = "playStartLevel_9=5";
        using (Play play = new Play(save: save))
        {
            // One LeftButton step from stage 1 wraps to stage 10, and a forced clear there
            // finishes the whole game.
            play.ToMenu().Do("click LeftButton", "wait 1", "click StartButton", "wait 3", "click MissionStartButton", "wait 1",
                "click ForceClearButton", "wait 5", "click TapButton", "wait 2");
            // Right after TapButton clearCount is already 1 and the BGM volume is dropping, before
            // the End scene has appeared.
            Assert.Contains("clearCount=1", play.Prefs);
            Assert.True(AudioManager.Instance.bgmAudioSource.volume < 1f);
            Assert.Contains("scene: Scenes/End", play.Do("wait 5", "show"));
            // EndButton does not leave the ending at first; only after 8 more seconds does a click
            // return to the logo.
            Assert.Contains("scene: Scenes/End", play.Do("click EndButton", "wait 1", "show"));
            Assert.Contains("scene: Scenes/Logo", play.Do("wait 8", "click EndButton", "wait 2", "show"));
        }
    }

    /// <summary>
    /// A black or tabby cat ends the round with a Mistap; the failure panel shows but RetryButton
    /// stays hidden until a tap anywhere, here at (10, 10), reveals the choices.
    /// </summary>
    [Fact]
    public void WrongTapEndsTheRoundWithRetryQuitAndShare()
    {
        using (Play play = new Play())
        {
            Assert.True(play.StartRound().TapAnimal(RipeWrong));
            string shown = play.Do("wait 2.5", "show");
            Assert.Contains("Mistap", shown);
            Assert.Contains("image FailureUI/FailurePanel/Stage: Stage01", shown);
            Assert.Contains("image FailureUI/FailurePanel/Level: Level01", shown);
            Assert.Contains("image FailureUI/FailurePanel/Cats1/Cat1: CatWhite", shown);
            Assert.DoesNotContain("RetryButton", shown);

            Assert.Contains("button FailureUI/Choice/RetryButton: takes clicks", play.Do("tap 10 10", "wait 0.5", "show"));
            Assert.Contains("Share sheet: Level 01", play.Do("click ShareButton", "wait 2"));
            Assert.Contains("button StartUI/Mission/MissionStartButton: takes clicks", play.Do("click RetryButton", "wait 3", "show"));

        }
        using (Play play = new Play())
        {
            Assert.True(play.StartRound().TapAnimal(RipeWrong));
            // In a fresh session, quitting after the same failure shows an interstitial ad before
            // the menu.
            Assert.Contains("Ad: interstitial shown", play.Do("wait 5", "click QuitButton", "wait 2"));
            Assert.Contains("scene: Scenes/Menu", play.Show());
        }
    }

    [Fact]
    public void SplashdownShowsTheFailingCatThenRetriesOrLeaves()
    {
        // Left alone for 10 seconds, a white cat falls unharvested and the Failure01 scene shows
        // its Fail animation with a score of 0.
        using (Play play = new Play())
        {
            play.StartRound().Do("wait 10");
            string shown = play.Show();
            Assert.Contains("scene: Scenes/Failure01", shown);
            Assert.Contains("animator AnimalLocator/CatWhite(Clone): Fail", shown);
            Assert.Contains("image FailureUI/FailurePanel/Stage: Stage01", shown);
            Assert.Contains("image FailureUI/FailurePanel/Cats1/Cat1: CatWhite", shown);
            Assert.Contains("image FailureUI/FailurePanel/Score0: Number0", shown);
            Assert.Contains("Share sheet: Level 01", play.Do("wait 1.5", "click ShareButton", "wait 2"));

            shown = play.Do("click RetryButton", "wait 3", "show");
            Assert.Contains("scene: Scenes/Game", shown);
            Assert.Contains("button StartUI/Mission/MissionStartButton: takes clicks", shown);
            // After retrying, 11 and then 1.5 seconds let the same splashdown happen again before
            // QuitButton leads back to the menu.
            play.Do("click MissionStartButton", "wait 11", "wait 1.5", "click QuitButton", "wait 2");
            Assert.Contains("scene: Scenes/Menu", play.Show());
        }
    }

    [Fact]
    public void PauseStopsTimeUntilResume()
    {
        using (Play play = new Play())
        {
            play.StartRound().Do("wait 2");
            // Before pausing there is no ResumeButton, so its click falls through.
            Assert.Contains("nothing took the click", play.Do("click ResumeButton"));
            // The second PauseButton click 0.1 seconds after the first must leave the game paused
            // with timeScale at 0.
            string paused = play.Do("click PauseButton", "wait 0.1", "click PauseButton", "wait 1", "show");
            Assert.Contains("button PauseUI/ResumeButton: takes clicks", paused);
            Assert.Equal(0f, UnityEngine.Time.timeScale);
            // While paused, a tap either finds no ripe cat or does not raise the score to 1, and
            // the animal lines stay the same over 3 seconds.
            Assert.False(play.TapAnimal(RipeRight, 0f) && play.Show().Contains("Score0: Number1"));
            Assert.Equal(Animals(paused), Animals(play.Do("wait 3", "show")));

            // Resuming sets timeScale back to 1 and the animals move again within 3 seconds.
            Assert.NotEqual(Animals(paused), Animals(play.Do("click ResumeButton", "wait 3", "show")));
            Assert.Equal(1f, UnityEngine.Time.timeScale);
        }
    }

    /// <summary>
    /// Keeps only the lines starting with "animal ", one per animal, so two outputs can be compared
    /// for movement; an output with none gives an empty string.
    /// </summary>
    static string Animals(string shown)
    {
        return string.Join("\n", shown.Split('\n').Where(l => l.StartsWith("animal ")));
    }

    [Fact]
    public void SwipeTurnsTheCameraAndAFlickSpinsOnToAStop()
    {
        using (Play play = new Play())
        {
            // A slow 200-pixel swipe over 1 second turns the camera 40 degrees, which is 0.2
            // degrees per pixel at the default setting.
            Assert.Contains("turned 0 degrees", play.StartRound().Show());
            Assert.Contains("turned 40 degrees", play.Do("swipe 200 100 400 100 1", "wait 0.1", "show"));
            // The same swipe in 0.1 seconds is a flick that keeps spinning, ends past 80 degrees
            // in total and no longer moves one second after stopping.
            string spinning = play.Do("swipe 200 100 400 100 0.1", "show");
            string stopped = play.Do("wait 2", "show");
            Assert.NotEqual(Turn(spinning), Turn(stopped));
            Assert.True(Turn(stopped) > 80);
            Assert.Equal(Turn(stopped), Turn(play.Do("wait 1", "show")));
        }
    }

    /// <summary>
    /// Reads the signed whole number from "turned N degrees"; when the text is absent
    /// Groups[1].Value is empty and int.Parse throws, failing the test.
    /// </summary>
    static int Turn(string shown)
    {
        return int.Parse(System.Text.RegularExpressions.Regex.Match(shown, "turned (-?\\d+) degrees").Groups[1].Value);
    }

    [Fact]
    public void EndingFromTheMenuCanBeSkippedBackToTheLogo()
    {
        using (Play play = new Play(save: "clearCount=1"))
        {
            // The ending reached from the system menu can be left with EndButton straight away,
            // passing through an interstitial ad on the way to the logo.
            play.ToMenu().Do("click SystemButton", "wait 0.5", "click EndingButton", "wait 2");
            string log = play.Do("click EndButton", "wait 2", "show");
            Assert.Contains("Ad: interstitial shown", log);
            Assert.Contains("scene: Scenes/Logo", log);
        }
    }

    [Fact]
    public void ProgressAndSoundSettingsLastAcrossRuns()
    {
        string data;
        using (Play play = new Play())
        {
            data = play.DataPath;
            // The first session clears level 1 and mutes the BGM; the second Play on the same
            // DataPath must show level 2 on the menu and the BGM still muted.
            play.StartRound().Do("click ForceClearButton", "wait 5", "click QuitButton", "wait 3",
                "click SystemButton", "wait 0.5", "toggle BgmToggle", "click CloseButton", "wait 0.5");
        }
        using (Play play = new Play(dataPath: data))
        {
            string shown = play.ToMenu().Show();
            Assert.Contains("image MenuUI/Header/Level: Level02", shown);
            Assert.Contains("bgm muted: yes", shown);
        }
    }

    [Fact]
    public void StageTableComesFromTheUrlWhenOneIsSet()
    {
        // The served table has "1,1,2," replaced with "1,1,9,", which the test expects to raise
        // the first level's clear score from 2 to 9.
        using (TableServer server = new TableServer(StageTable.Text.Replace("1,1,2,", "1,1,9,")))
        using (Play play = new Play())
        {
            // The variable is set after the Play is created but before EnterGame, so the table is
            // read no earlier than EnterGame.
            Environment.SetEnvironmentVariable("STAGE_SETTINGS_URL", server.Url);
            string shown = play.EnterGame() + play.Show();
            Assert.Contains("Successfully loaded data from " + server.Url, shown);
            Assert.Equal(9, Play.Digits(shown, "StartUI/Mission/ClearScore"));
        }
        // The table's decimals read the same on a device whose locale writes a decimal comma.
        CultureInfo culture = CultureInfo.CurrentCulture;
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        // The finally restores the previous culture even when the assertion throws, because
        // CurrentCulture belongs to the thread and later tests on it would otherwise parse with
        // de-DE.
        try
        {
            using (Play play = new Play())
                Assert.Contains("animal CatWhite(Clone)", play.StartRound().Do("wait 3", "show"));
        }
        finally { CultureInfo.CurrentCulture = culture; }
    }

    [Fact]
    public void DebugWindowOverridesProgressAndTunesTheGame()
    {
        using (Play play = new Play())
        {
            // No server is started on this port, so the download fails and the debug text reports
            // it while the round still starts.
            Environment.SetEnvironmentVariable("STAGE_SETTINGS_URL", "http://127.0.0.1:" + TableServer.FreePort() + "/");
            play.EnterGame();
            Assert.Contains("text DebugWindow/DebugText: Could not download data from", play.Do("click MissionStartButton", "wait 1", "show"));

            // ImmortalToggle stops a wrong tap from ending the round, so the scene stays Game with
            // no failure panel.
            play.Do("toggle ImmortalToggle");
            Assert.True(play.TapAnimal(RipeWrong));
            Assert.Contains("scene: Scenes/Game", play.Do("wait 3", "show"));
            Assert.DoesNotContain("FailurePanel", play.Show());

            // SwipeSlider at 0.5 turns 100 pixels of swipe into 50 degrees, that is 0.5 degrees
            // per pixel.
            string shown = play.Do("slide SwipeSlider 0.5", "swipe 200 100 300 100 1", "show");
            Assert.Contains("text DebugWindow/SwipeLabel: 0.5", shown);
            Assert.Contains("turned 50 degrees", shown);

            // The sliders are 1-based stage and level numbers: stage 3, level 2 writes
            // levelClearState_2_1=1, levelClearState_2_2=0 and playStartLevel_2=3, and leaves
            // stage index 3 locked.
            shown = play.Do("slide ClearedStageSlider 3", "slide ClearedLevelSlider 2", "click SetClearedButton", "show");
            Assert.Contains("text DebugWindow/ClearedStageText: 3", shown);
            Assert.Contains("levelClearState_2_1=1", play.Prefs);
            Assert.Contains("levelClearState_2_2=0", play.Prefs);
            Assert.Contains("playStartLevel_2=3", play.Prefs);
            Assert.Contains("stageUnlockState_3=0", play.Prefs);

            // DeleteSaveButton empties Prefs, so the next forced clear reports level 1 again.
            play.Do("click DeleteSaveButton");
            Assert.Equal("", play.Prefs.Trim());
            Assert.Contains("image SuccessUI/SuccessPanel/Level: Level01", play.Do("click ForceClearButton", "wait 3", "show"));
        }
    }

    [Fact]
    public void SoundFollowsTheSettingsAndTapsGiveFeedback()
    {
        // With both sounds off in the save, a menu tap plays nothing but still shows TouchEffect;
        // in the round the GameManager's AudioSource is muted and a right tap gives neither sound
        // nor touch effect.
        using (Play play = new Play(save: new[] { "bgmEnabled=0", "seEnabled=0" }))
        {
            string shown = play.ToMenu().Do("tap 100 100", "show");
            Assert.Contains("bgm playing, bgm muted: yes, se muted: yes", shown);
            Assert.DoesNotContain("heard", shown);
            Assert.Contains("effect TouchEffect(Clone)", shown);

            play.Do("click StartButton", "wait 3", "click MissionStartButton", "wait 1");
            Assert.True(GameManager.Instance.GetComponent<UnityEngine.AudioSource>().mute);
            Assert.True(play.TapAnimal(RipeRight));
            shown = play.Do("wait 0.1", "show");
            Assert.DoesNotContain("heard", shown);
            Assert.DoesNotContain("effect TouchEffect(Clone)", shown);
        }
        using (Play play = new Play())
        {
            // With default settings, a LeftButton click plays ButtonClick and shows
            // ButtonClickedEffect.
            string shown = play.ToMenu().Do("show", "click LeftButton", "show");
            Assert.Contains("heard: ButtonClick", shown);
            Assert.Contains("effect ButtonClickedEffect(Clone)", shown);
        }
    }

    [Fact]
    public void PrototypeTitleTapLoadsTheLevel()
    {
        // Play("Title") opens the prototype title scene; a tap at (360, 640) plays TitlePressed
        // with a touch effect, and the scene stays Title at 0.3 seconds but is Level01 by 0.8.
        using (Play play = new Play("Title"))
        {
            string shown = play.Do("tap 360 640", "show");
            Assert.Contains("animator TitleLogo: TitlePressed", shown);
            Assert.Contains("effect TouchEffect(Clone)", shown);
            Assert.Contains("scene: Title", play.Do("wait 0.3", "show"));
            Assert.Contains("scene: Level01", play.Do("wait 0.5", "show"));
        }
    }

    [Fact]
    public void PrototypeLevelScoresToTheTargetThenRaisesIt()
    {
        // targetScore is static and is set before the session, and the UI shows 10 as digit 1 in
        // Target10 and digit 0 in Target01.
        ScoreManager.targetScore = 10;
        using (Play play = new Play("Title"))
        {
            play.Do("tap 360 640", "wait 1");
            Assert.True(play.TapAnimal("CatWhite\\(Clone\\) GROWING"));
            Assert.Contains("effect GrowingTouchEffect(Clone)", play.Show());
            Assert.Contains("image UI/Target10: Number1", play.Show());
            Assert.Contains("image UI/Target01: Number0", play.Show());
            // Each of the ten grown white cats adds one point, so Score01 shows 1 to 9 and the
            // tenth tap ends in Success.
            for (int i = 1; i <= 10; i++)
            {
                Assert.True(play.TapAnimal("CatWhite\\(Clone\\) GROWN"));
                if (i < 10) Assert.Contains("image UI/Score01: Number" + i, play.Do("wait 0.1", "show"));
            }
            Assert.Contains("scene: Success", play.Do("wait 1.5", "show"));
            // NextButton raises the target so that its ones digit shows 1, and a grown black cat
            // then fails the level.
            Assert.Contains("image UI/Target01: Number1", play.Do("click NextButton", "wait 0.1", "show"));

            Assert.True(play.TapAnimal("CatBlack\\(Clone\\) GROWN"));
            Assert.Contains("scene: Failure", play.Do("wait 1", "show"));
            Assert.Contains("scene: Title", play.Do("click TitleButton", "wait 0.1", "show"));
        }
    }
}
