// The start: splash → Game → the scene for the profile; the profile saved and loaded (patched, or broken);
// scene changes with the fade; server time; remote tuning.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class StartTests
{
    static string Scene() { return SceneManager.GetActiveScene().name; }

    static void StartAndWaitForScene(string dataDir, string scene)
    {
        TestGame.Start(dataDir: dataDir);
        TestGame.WaitForScene(scene);
    }

    /// <summary>
    /// This shadows `TestGame.Sent` with a yes/no check for whether an event was recorded.
    /// </summary>
    static bool Sent(string eventName) { return TestGame.Sent(eventName) != null; }

    // Runs the test with the time server's requests sent to the given proxy.
    static void WithProxy(string proxy, Action test)
    {
        string saved = Environment.GetEnvironmentVariable("http_proxy");
        // Setting the variable for the duration of the test sends the game's web requests through
        // the given proxy.
        Environment.SetEnvironmentVariable("http_proxy", proxy);
        try { test(); }
        finally { Environment.SetEnvironmentVariable("http_proxy", saved); }
    }

    [Theory]
    [InlineData(0, "Victoria", true)]
    [InlineData(1, "Victoria", false)]
    [InlineData(2, "MapScene", false)]
    public void TheSplashVideoEndsInTheSceneForTheLevelsFinished(int levelsFinished, string scene, bool intro)
    {
        string dir = TestGame.NewDataDir();
        // With zero finished levels no profile is written, so the game starts as a new player.
        // Only that case is expected to play the intro animation in Victoria.
        if (levelsFinished > 0)
            TestGame.WriteProfile(dir, new PlayerData { LevelsFinished = levelsFinished });
        TestGame.Start(dataDir: dir);
        // A zero wait lets the first frame run, which is enough for Game to exist while the splash
        // scene is still active.
        TestGame.Wait(0);
        Assert.True(Game.Current != null);
        Assert.Equal("SplashScene", Scene());
        TestGame.WaitForScene(scene);
        TestGame.Wait(0.5f);
        Assert.Equal(intro, UnityEngine.Object.FindObjectOfType<LevelAnimation>() != null);
    }

    [Fact]
    public void QuitSavesTheProfileAndTheNextStartLoadsIt()
    {
        string dir = TestGame.NewDataDir();
        StartAndWaitForScene(dir, "Victoria");
        Player.Current.AddCoins(150, "test");
        Player.Current.ReduceDiamond(20, "test");
        Player.Current.GetPlayerData().LevelsFinished = 1;
        string[] quests = Player.Current.GetPlayerData().ActiveQuests.Select(q => q.Description).ToArray();
        // Quitting saves the profile so the second start in the same directory loads it.
        GameHost.Quit();

        StartAndWaitForScene(dir, "Victoria");
        // 800 starting coins plus 150 gives 950, and 70 diamonds less 20 gives 50. The start count
        // rises to 2 and the same quests come back.
        Assert.Equal(950, Player.Current.GetCoins());
        Assert.Equal(50, Player.Current.GetDiamonds());
        Assert.Equal(2, Player.Current.GetPlayerData().GameStartCount);
        Assert.Equal(quests, Player.Current.GetPlayerData().ActiveQuests.Select(q => q.Description).ToArray());
        Assert.False(Sent("load_profile_failed"));
    }

    [Fact]
    public void AnOlderProfileIsPatched()
    {
        string dir = TestGame.NewDataDir();
        // A version-0 profile with 7 finished levels must be brought to the current version:
        // player level 2 and the "first_speedup" tutorial marked seen.
        var old = new PlayerData { PlayerDataVersion = 0, LevelsFinished = 7 };
        old.TutorialsSeen.Add("edit_shop");
        TestGame.WriteProfile(dir, old);
        StartAndWaitForScene(dir, "MapScene");
        PlayerData data = Player.Current.GetPlayerData();
        Assert.Equal(PlayerData.CurrentPlayerDataVersion, data.PlayerDataVersion);
        Assert.Equal(2, data.PlayerLevel);
        Assert.True(Player.Current.HasSeenTutorial("first_speedup"));
    }

    [Fact]
    public void ABrokenProfileIsReportedAndTheGameStartsFresh()
    {
        string dir = TestGame.NewDataDir();
        // Text that is not a profile must be reported as a failed load, with the game starting
        // over at 800 coins as a new player.
        File.WriteAllText(Path.Combine(dir, "PlayerProfile.sav"), "not a profile");
        Analytics.Events.Clear();
        StartAndWaitForScene(dir, "Victoria");
        Assert.True(Sent("load_profile_failed"));
        Assert.Equal(800, Player.Current.GetCoins());
        Assert.True(Player.Current.IsNewPlayer);
    }

    [Fact]
    public void QuestsAreTwoEasyAndOneHardAndACollectedQuestIsReplaced()
    {
        TestGame.Start();
        TestGame.Wait(0);
        var quests = Player.Current.GetPlayerData().ActiveQuests;
        Assert.Equal(2, quests.Count(q => q.Difficulty == Quest.QuestDifficulty.Easy));
        Assert.Equal(1, quests.Count(q => q.Difficulty == Quest.QuestDifficulty.Hard));
        Assert.Equal(3, quests.Select(q => q.Description).Distinct().Count());
        // Fresh quests need no minimum number of plays.
        Assert.All(quests, q => Assert.Equal(0, q.MinimumGameplaysRequired));

        Quest done = quests.First(q => q.Difficulty == Quest.QuestDifficulty.Hard);
        done.CollectedReward = true;
        // Marking the hard quest collected one minute past the cooldown, in milliseconds, makes
        // `GenerateQuests` replace it with another hard one.
        done.CollectedTimeStamp = Game.Current.GetUnixTime() - (GameValues.QuestCooldownInMinutes + 1) * 60000L;
        Player.Current.GenerateQuests();
        Assert.DoesNotContain(quests, q => ReferenceEquals(q, done));
        Assert.Equal(1, quests.Count(q => q.Difficulty == Quest.QuestDifficulty.Hard));
    }

    [Fact]
    public void AnEventWithANullValueStillReachesAppsFlyer()
    {
        GameAnalytics.TrackCustomEvent("product_use", new System.Collections.Generic.Dictionary<string, object> { { "product", null } });
        // The null parameter value reaches the AppsFlyer event as an empty string.
        Assert.Equal("", AppsFlyer.Events.Last().Values["product"]);
    }

    [Fact]
    public void RemoteSettingsChangeGameValuesAndAreReported()
    {
        TestGame.WithRemoteSettings("{\"QuestEasyCoinRewards\": 350, \"BaseMoodDropSpeed\": 1.5}", () =>
        {
            Analytics.Events.Clear();
            TestGame.Start();
            TestGame.WaitUntil(() => Sent("remote_settings"), 2);
            Assert.Equal(350, GameValues.QuestEasyCoinRewards);
            Assert.Equal(1.5f, GameValues.BaseMoodDropSpeed);
            // A value not named in the remote JSON keeps its default of 8.
            Assert.Equal(8, GameValues.BaseCustomers);
        });
    }

    [Fact]
    public void LoadSceneFadesToBlackBeforeTheChangeAndTheNextSceneFadesBack()
    {
        string dir = TestGame.NewDataDir();
        var played = new PlayerData { LevelsFinished = 1 };
        played.TutorialsSeen.AddRange(new[] { "first_level", "edit_shop" });   // their dialogs would pause the game
        TestGame.WriteProfile(dir, played);
        StartAndWaitForScene(dir, "Victoria");
        // Two seconds let the scene's own fade-in finish, so the fade image starts fully
        // transparent.
        TestGame.Wait(2);
        Image fade = TestGame.Find("FadeScreen(Clone)/Fade").GetComponent<Image>();
        Assert.Equal(0f, fade.color.a);
        Game.Current.LoadScene("MapScene");
        // After 1.05 seconds the old scene is still active while the fade is black to two
        // decimals: the change waits for the fade-out.
        TestGame.Wait(1.05f);
        Assert.Equal("Victoria", Scene());
        Assert.Equal(1f, fade.color.a, 2);
        TestGame.WaitForScene("MapScene", 1);
        // After the switch the map fades back in to full transparency.
        TestGame.Wait(2);
        Assert.Equal(0f, fade.color.a);
    }

    [Fact]
    public void ServerTimeFollowsTheTimeServerAndAClockOffIsReported()
    {
        // `TimeServer.Start(30)` returns the port of a local server; the game's time is expected
        // to run about 30 minutes ahead.
        WithProxy("http://127.0.0.1:" + TimeServer.Start(30), () =>
        {
            Analytics.Events.Clear();
            TestGame.Start();
            // Once the time is synced, the 30-minute difference from the device clock is reported
            // as a "time_hack" event. The game time must lie between 29 and 31 minutes ahead.
            TestGame.WaitUntil(() => Game.Current.HasSyncedTime(), 300);
            Assert.True(Sent("time_hack"));
            long ahead = Game.Current.GetUnixTime() - DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
            Assert.InRange(ahead, 29 * 60000L, 31 * 60000L);
        });
    }

    [Fact]
    public void WithNoTimeServerTheGameUsesTheDeviceClockAndStillReportsTheStart()
    {
        WithProxy("http://127.0.0.1:9", () =>
        {
            Analytics.Events.Clear();
            TestGame.Start();
            TestGame.WaitUntil(() => Sent("app_opened"), 300);
            // The extra 11 seconds give the sync time to give up. The game must then keep the
            // device clock within 5 seconds and have sent "app_opened" exactly once.
            TestGame.Wait(11);
            Assert.False(Game.Current.HasSyncedTime());
            Assert.InRange(Game.Current.GetUnixTime() - DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(), -5000L, 5000L);
            Assert.Single(Analytics.Events, e => e.Name == "app_opened");
        });
    }
}
