/*
 * xUnit checks of the game's rules, each run inside its own Play session that is disposed before
 * the next test. Every test drives the game's singletons (SequenceManager, StageSettings, the UI
 * managers, the animal managers and FadeManager) and reads back state, log text or drawn UI. The
 * save test passes the first session's DataPath into a second Play, so the second session reloads
 * what the first one wrote.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The rules that the jobs rest on, related cases grouped.
public class RuleTests
{
    [Fact]
    public void SaveDataRoundTripsAndIgnoresAnotherVersion()
    {
        // Holds the first session's data path, so the second session reads the same save.
        string data;
        using (Play play = new Play())
        {
            data = play.DataPath;
            play.Do("wait 0.1");
            SequenceManager sequence = SequenceManager.Instance;
            // Stage 2 level 3 is stored under zero-based key levelClearState_1_2, which is checked
            // below.
            sequence.MarkAsCleared(2, 3);
            sequence.SetStartLevel(2, 4);
            sequence.SetStageUnlockStates(3, true);
            sequence.SetStageSelection(2);
            sequence.bgmEnabled = false;
            sequence.IncrementClearCount();
            sequence.SaveSaveData();
        }
        using (Play play = new Play(dataPath: data))
        {
            SequenceManager sequence = SequenceManager.Instance;
            Assert.Equal(4, sequence.GetStartLevel(2));
            // The level selection comes back as 4, the start level saved for the selected stage 2.
            Assert.Equal(4, sequence.GetLevelSelection());
            Assert.True(sequence.GetStageUnlockStates(3));
            Assert.False(sequence.GetStageUnlockStates(4));
            Assert.Equal(2, sequence.GetStageSelection());
            Assert.False(sequence.bgmEnabled);
            // Only BGM was turned off, so SE keeps its default of on.
            Assert.True(sequence.seEnabled);
            Assert.Equal(1, sequence.GetClearCount());
            Assert.Contains("levelClearState_1_2=1", play.Prefs);
        }

        // Resets the static SaveData so values left by the sessions above cannot hide the version
        // check.
        SaveData.SetDefault();
        SaveData.clearCount = 0;
        // A save marked version 2 is ignored. Its clearCount of 5 is not loaded, and stage 2 stays
        // locked even though the save clears stage 1 level 5 (zero-based 0_4).
        using (Play play = new Play(save: new[] { "version=2", "clearCount=5", "levelClearState_0_4=1" }))
        {
            Assert.Equal(0, SequenceManager.Instance.GetClearCount());
            Assert.True(SequenceManager.Instance.IsStageLocked(2));
        }
    }

    [Fact]
    public void StageTableRejectsMissingMismatchedAndMalformedRows()
    {
        using (Play play = new Play())
        {
            play.EnterGame();
            StageSettings settings = StageSettings.Instance;
            string table = StageTable.Text;

            // Loading succeeds with CRLF line endings, so a stray '\r' at the end of a row does
            // not break parsing.
            Assert.True(settings.Load(table.Replace("\n", "\r\n")));
            Assert.Equal(2, settings.GetStageSetting(1, 1).clearScore);
            Assert.Equal(new[] { "CatBlack", "CatTabby" }, settings.GetStageSetting(1, 1).fakeAnimalNames);

            // A second row for stage 1 level 1 still loads and overrides the first (clear score 2
            // becomes 7). It also logs the "defined more than once" message.
            Assert.True(settings.Load(table + "1,1,7,0.7,0.1,CatWhite,1,CatBlack,1,1,2,2,3,1\n"));
            Assert.Equal(7, settings.GetStageSetting(1, 1).clearScore);

            // Dropping the stage 10 level 5 row makes the load fail: every stage and level up to
            // 10 and 5 must be present.
            Assert.False(settings.Load(string.Join("\n", table.Split('\n').Where(l => !l.StartsWith("10,5,")))));
            // The ';' turns the rate field into two values against one name, so the name and rate
            // counts differ and the load fails.
            Assert.False(settings.Load(table.Replace("1,1,2,0.7,0.1,CatWhite,1,", "1,1,2,0.7,0.1,CatWhite,1;1,")));
            // Stage 11 is out of range and is reported as an invalid stage or level.
            Assert.False(settings.Load(table + "11,1,2,0.7,0.1,CatWhite,1,CatBlack,1,1,2,2,3,1\n"));
            // A non-numeric clear score throws FormatException instead of returning false.
            Assert.Throws<FormatException>(() => settings.Load(table.Replace("1,1,2,", "1,1,two,")));
            // A row cut off after four fields throws IndexOutOfRangeException.
            Assert.Throws<IndexOutOfRangeException>(() => settings.Load(table + "1,1,2,0.7\n"));

            string log = play.Output;
            Assert.Contains("stage 1 level 1 is defined more than once", log);
            Assert.Contains("stage 10 level 5 is not defined", log);
            Assert.Contains("length of target animal names is not equal to length of target animal rates.", log);
            Assert.Contains("invalid stage or level.", log);
        }
    }

    [Fact]
    public void FailedDownloadsFallBackToTheBundledTable()
    {
        // Three bad replies: a table holding only one row, a row with a non-numeric score, and
        // null, where the server never answers. Each must leave the bundled clear score of 2 in
        // place.
        foreach (string served in new[] { "1,1,9,0.7,0.1,CatWhite,1,CatBlack,1,1,2,2,3,1", "1,1,nine", null })
        {
            using (TableServer server = new TableServer(served))
            using (Play play = new Play())
            {
                Environment.SetEnvironmentVariable("STAGE_SETTINGS_URL", server.Url);
                // The six-second wait gives the download time to finish or give up before the
                // mission panel is shown.
                string log = play.EnterGame() + play.Do("wait 6", "show");
                // The logged reason depends on the case: no reply, a parse exception, or a table
                // that failed to load.
                Assert.Contains(served == null ? "Could not download data from " + server.Url
                    : served.Contains("nine") ? "FormatException" : "Failed to load data from " + server.Url, log);
                // 2 is the clear score that the bundled table gives stage 1 level 1.
                Assert.Equal(2, Play.Digits(log, "StartUI/Mission/ClearScore"));
            }
        }
    }

    [Fact]
    public void LockQuestionAndUnlockRulesFollowTheClearedLevels()
    {
        using (Play play = new Play())
        {
            SequenceManager sequence = SequenceManager.Instance;
            // On a fresh save, stage 1 is open and stage 2 is locked but shown plainly. Stage 3
            // and later are locked and shown as a question. No stage is waiting to unlock (-1).
            Assert.False(sequence.IsStageLocked(1));
            Assert.True(sequence.IsStageLocked(2));
            Assert.False(sequence.IsStageLockedAndQuestion(2));
            Assert.True(sequence.IsStageLockedAndQuestion(3));
            Assert.Equal(-1, sequence.GetUnlockableStage());

            // Clearing level 4 is not enough; only clearing level 5 of stage 1 opens stage 2.
            sequence.MarkAsCleared(1, 4);
            Assert.True(sequence.IsStageLocked(2));
            sequence.MarkAsCleared(1, 5);
            Assert.False(sequence.IsStageLocked(2));
            Assert.False(sequence.IsStageLockedAndQuestion(3));
            // Stage 2 is open but its unlock state is not yet set, so it is the unlockable stage
            // until SetStageUnlockStates records it.
            Assert.Equal(2, sequence.GetUnlockableStage());
            sequence.SetStageUnlockStates(2, true);
            Assert.Equal(-1, sequence.GetUnlockableStage());

            // Treating stage 3 level 2 as cleared opens stage 3 with start level 3, one past the
            // cleared level. Stage 4 stays locked, and other stages start at level 1.
            sequence.OverrideClearedStageAndLevel(3, 2);
            Assert.False(sequence.IsStageLocked(3));
            Assert.True(sequence.IsStageLocked(4));
            Assert.Equal(1, sequence.GetStartLevel(2));
            Assert.Equal(3, sequence.GetStartLevel(3));
            Assert.Equal(1, sequence.GetStartLevel(4));
            Assert.True(sequence.GetStageUnlockStates(3));
            Assert.False(sequence.GetStageUnlockStates(4));

            // Clearing stage 9 level 5 makes stage 10 the one waiting to unlock.
            sequence.OverrideClearedStageAndLevel(9, 5);
            Assert.Equal(10, sequence.GetUnlockableStage());
            // Overriding with 0,0 locks stage 2 again, but stage 1 keeps its unlock state.
            sequence.OverrideClearedStageAndLevel(0, 0);
            Assert.True(sequence.GetStageUnlockStates(1));
            Assert.True(sequence.IsStageLocked(2));
        }
    }

    [Fact]
    public void NextLevelWrapsAndTheLastStageHasNoNext()
    {
        using (Play play = new Play())
        {
            SequenceManager sequence = SequenceManager.Instance;
            // Stage 10 is the last stage, so it alone has no next.
            sequence.SetStageSelection(9);
            Assert.True(sequence.HasNextStage());
            sequence.SetStageSelection(10);
            Assert.False(sequence.HasNextStage());

            sequence.SetLevelSelection(4);
            Assert.True(sequence.HasNextLevel());
            Assert.Equal(5, sequence.GetNextLevel());
            // Level 5 is the last level. SetNextLevel from 5 wraps around to 1.
            sequence.SetLevelSelection(5);
            Assert.False(sequence.HasNextLevel());
            sequence.SetNextLevel();
            Assert.Equal(1, sequence.GetLevelSelection());
        }
    }

    /// <summary>
    /// Lists the active digit slots in order. A slot with zero alpha shows as "_", and any other
    /// slot shows its sprite name without "Number".
    /// </summary>
    static string Digits(GameObject[] slots)
    {
        return string.Join(",", slots.Where(s => s.activeSelf).Select(s => s.GetComponent<Image>())
            .Select(i => i.color.a > 0f ? i.overrideSprite.name.Replace("Number", "") : "_"));
    }

    [Fact]
    public void ResultScreensDrawScoresLowestDigitFirst()
    {
        using (Play play = new Play())
        {
            play.StartRound();
            FailureUIManager failure = FailureUIManager.Instance;
            // 205 fills three slots lowest digit first, giving "5,0,2". A score of 0 still draws
            // one "0" digit.
            failure.SetScoreImages(205, 0);
            Assert.Equal("5,0,2", Digits(failure.currentScoreObjects));
            Assert.Equal("0", Digits(failure.clearScoreObjects));

            // The trailing zero of 30 is drawn, giving "0,3".
            SuccessUIManager.Instance.SetScoreImages(30, 7);
            Assert.Equal("0,3", Digits(SuccessUIManager.Instance.currentScoreObjects));
            Assert.Equal("7", Digits(SuccessUIManager.Instance.clearScoreObjects));

            PauseUIManager.Instance.SetScoreImages(3, 12);
            Assert.Equal("2,1", Digits(PauseUIManager.Instance.clearScoreObjects));
            // The header still shows the round's starting score of 0.
            Assert.Equal("0", Digits(HeaderUIManager.Instance.currentScoreObjects));
        }
    }

    [Fact]
    public void SpawnPointsAreTakenOnceAndFreedOnce()
    {
        using (Play play = new Play())
        {
            // Pauses the round and waits, so the spawn points are probed while play is paused.
            play.StartRound().Do("click PauseButton", "wait 0.5");
            AnimalManager animals = AnimalManager.Instance;
            // Takes the first of six points that is free; First throws if all six are already in
            // use. A taken point can't be taken again, and it can be released exactly once.
            int free = Enumerable.Range(0, 6).First(i => animals.UseSpawnPoint(i));
            Assert.False(animals.UseSpawnPoint(free));
            Assert.True(animals.ReleaseSpawnPoint(free));
            Assert.False(animals.ReleaseSpawnPoint(free));
        }
        // The same once-only rule is checked on OldAnimalManager in the Level01 scene.
        using (Play play = new Play("Level01"))
        {
            play.Do("wait 1.1");
            OldAnimalManager animals = OldAnimalManager.Instance;
            int free = Enumerable.Range(0, 6).First(i => animals.UseSpawnPoint(i));
            Assert.False(animals.UseSpawnPoint(free));
            Assert.True(animals.ReleaseSpawnPoint(free));
            Assert.False(animals.ReleaseSpawnPoint(free));
        }
    }

    [Fact]
    public void FadeCallsBackAfterCoveringAndLetsTheCallbackFadeAgain()
    {
        using (Play play = new Play())
        {
            play.Do("wait 0.1");
            FadeManager fade = FadeManager.Instance;
            bool covered = false, chained = false;
            // At 0.95 s into the one-second fade, the overlay is already opaque, but the callback
            // runs only after the fade ends. The overlay then stays active.
            fade.FadeOut(1f, Color.white, () => covered = true);
            play.Do("wait 0.95");
            Assert.Equal(1f, fade.rawImage.color.a);
            Assert.False(covered);
            play.Do("wait 0.1");
            Assert.True(covered);
            Assert.True(fade.rawImage.gameObject.activeSelf);

            // The fade-in's callback starts a new fade-out. At 0.6 s the overlay is still active
            // and the chained callback has not run; it runs by 1.2 s.
            fade.FadeIn(0.5f, () => fade.FadeOut(0.5f, Color.white, () => chained = true));
            play.Do("wait 0.3");
            Assert.True(fade.rawImage.color.a < 1f);
            play.Do("wait 0.3");
            Assert.True(fade.rawImage.gameObject.activeSelf);
            Assert.False(chained);
            play.Do("wait 0.6");
            Assert.True(chained);
        }
    }
}
