// Drives the example as a player does: typed commands in, the printed screen and log out. Each play has
// its own data folder; tests run one at a time, since the game's singletons are static.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public sealed class Play : IDisposable
{
    readonly StringWriter output = new StringWriter();
    readonly TextWriter console = Console.Out;
    public readonly string DataPath;

    // Starts the game, on the saved data given as PlayerPrefs lines (key=value), or on that of an earlier play.
    public Play(string scene = "Scenes/Logo", string dataPath = null, params string[] save)
    {
        DataPath = dataPath ?? Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(DataPath);
        if (save.Length > 0) File.WriteAllLines(Path.Combine(DataPath, "PlayerPrefs.txt"), save);
        Environment.SetEnvironmentVariable("GAME_DATA_PATH", DataPath);
        Console.SetOut(output);
        Player.Start(scene);
    }

    public void Dispose()
    {
        Console.SetOut(console);
        Environment.SetEnvironmentVariable("STAGE_SETTINGS_URL", null);
    }

    // Runs the commands and returns what they printed.
    public string Do(params string[] commands)
    {
        int from = output.GetStringBuilder().Length;
        foreach (string command in commands) Player.Execute(command);
        return output.ToString().Substring(from);
    }

    public string Show() { return Do("show"); }

    public string Output { get { return output.ToString(); } }

    public string Prefs { get { return File.ReadAllText(Path.Combine(DataPath, "PlayerPrefs.txt")); } }

    public Play ToMenu()
    {
        Do("wait 2.5", "click StartButton", "wait 0.5", "click StartButton", "wait 3");
        return this;
    }

    public Play StartRound()
    {
        ToMenu().Do("click StartButton", "wait 3", "click MissionStartButton", "wait 1");
        return this;
    }

    // Enters the game scene from the menu and gives a stage table download real time to end.
    public string EnterGame()
    {
        string log = ToMenu().Do("click StartButton", "wait 1");
        for (int i = 0; i < 250 && !(StageSettings.Instance != null && StageSettings.Instance.IsReady()); i++)
        {
            System.Threading.Thread.Sleep(20);
            log += Do("wait 0.02");
        }
        return log + Do("wait 2");
    }

    // Taps the first animal of the show whose line matches, waiting up to the given seconds for one.
    public bool TapAnimal(string pattern, float seconds = 15f)
    {
        for (float waited = 0f; waited <= seconds; waited += 0.25f)
        {
            Match m = Regex.Match(Show(), "animal " + pattern + " at (?<x>-?\\d+) (?<y>-?\\d+)");
            if (m.Success)
            {
                Do("tap " + m.Groups["x"].Value + " " + m.Groups["y"].Value);
                return true;
            }
            Do("wait 0.25");
        }
        return false;
    }

    // The number a panel's three digit images show, lowest first, e.g. "HeaderUI/Score".
    public static int Digits(string show, string prefix)
    {
        int value = 0;
        for (int i = 2; i >= 0; i--)
        {
            Match m = Regex.Match(show, "image " + Regex.Escape(prefix) + i + ": Number(\\d)");
            if (m.Success) value = value * 10 + int.Parse(m.Groups[1].Value);
        }
        return value;
    }
}
