// Starts the game in the host's scenes for a test, and collects what the game logs.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class TestGame
{
    public static readonly List<string> Errors = new List<string>();
    public static readonly List<string> Logs = new List<string>();

    /// <summary>A fresh save folder, the host's scenes, and the given scene loaded (the splash scene by default).</summary>
    public static string Start(string scene = GameHost.FirstScene, string dataDir = null, bool development = false)
    {
        dataDir = dataDir ?? NewDataDir();
        Errors.Clear();
        Logs.Clear();
        EngineHost.LogWriter = (kind, message) => (kind == "Log" ? Logs : Errors).Add(message);
        GameHost.Setup(dataDir, development);
        EngineHost.Start(scene);
        return dataDir;
    }

    /// <summary>The store before its shift, with every tutorial seen but the given ones (their dialogs pause the game).</summary>
    public static Level EnterStore(params string[] unseenTutorials)
    {
        Start("Victoria");
        foreach (Tutorial tutorial in TutorialDatabase.GetDatabase().Tutorials.Where(t => !unseenTutorials.Contains(t.Tag)))
            Player.Current.AddSeenTutorial(tutorial.Tag);
        WaitUntil(() => Level.Current.GetGameState() == GameState.FreeWalk, 5);
        return Level.Current;
    }

    public static string NewDataDir()
    {
        string dir = Path.Combine(Path.GetTempPath(), "shop-test-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        return dir;
    }

    /// <summary>Saves the profile where the game loads it from.</summary>
    public static void WriteProfile(string dataDir, PlayerData data)
    {
        using (var stream = File.Create(Path.Combine(dataDir, "PlayerProfile.sav")))
            new BinaryFormatter().Serialize(stream, data);
    }

    /// <summary>Runs the test with the remote settings that the game reads at its start.</summary>
    public static void WithRemoteSettings(string json, Action test)
    {
        string file = Path.Combine(NewDataDir(), "remote.json");
        File.WriteAllText(file, json);
        RemoteSettings.SettingsFile = file;
        try { test(); }
        finally { RemoteSettings.SettingsFile = null; }
    }

    /// <summary>The last analytics event of that name, or null.</summary>
    public static Analytics.RecordedEvent Sent(string name) { return Analytics.Events.LastOrDefault(e => e.Name == name); }

    /// <summary>The text of the Text at the path.</summary>
    public static string Label(string path) { return Find(path).GetComponent<Text>().text; }

    public static void Wait(float seconds) { GameHost.Wait(seconds); }

    /// <summary>Runs frames until the condition holds, failing after the given seconds.</summary>
    public static void WaitUntil(Func<bool> condition, float seconds = 30)
    {
        for (float t = 0; !condition(); t += EngineHost.FrameStep)
        {
            if (t > seconds)
                throw new TimeoutException("condition not met after " + seconds + " s; errors: " + string.Join(" | ", Errors));
            EngineHost.Step();
        }
    }

    public static void WaitForScene(string name, float seconds = 10) { WaitUntil(() => SceneManager.GetActiveScene().name == name, seconds); }

    public static GameObject Find(string path) { return GameHost.Find(path); }

    public static void Tap(string path)
    {
        GameObject target = GameHost.Find(path);
        Assert.True(target != null, "no active object at " + path);
        GameHost.Tap(target);
    }

    public static void AssertNoErrors() { Assert.True(Errors.Count == 0, string.Join("\n", Errors)); }
}
