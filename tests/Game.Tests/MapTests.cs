// The map scene and the rest of the game (jobs 31-39), played through the host's map scene.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.UI;
using Xunit;
using static TestGame;

public class MapTests
{
    // A saved profile past two levels, map tutorials seen, daily rewards used up: the map opens with no dialog.
    static string StartMap(Action<PlayerData> edit = null, bool development = false)
    {
        var data = new PlayerData { GameStartCount = 1, LevelsFinished = 2, DailyRewardsCollected = 5 };
        data.TutorialsSeen.AddRange(new[] { "map_scene", "story_phone", "mission_menu" });
        edit?.Invoke(data);
        string dir = TestGame.NewDataDir();
        TestGame.WriteProfile(dir, data);
        // Clearing the recorded analytics events first means that later `Sent(...)` lookups only
        // see events from this start.
        Analytics.Events.Clear();
        TestGame.Start("MapScene", dir, development);
        // One second of game time lets the map scene finish its start before the test looks for
        // objects in it.
        TestGame.Wait(1);
        return dir;
    }

    /// <summary>
    /// Path prefixes for the quest, rating, story phone and tutorial dialogs, joined with child
    /// names in `Find`, `Tap` and `Label` calls.
    /// </summary>
    const string Q = "MapUI/QuestDialog/", R = "MapUI/RatingDialog(Clone)/", P = "MapUI/StoryPhoneDialog/", T = "TutorialDialog(Clone)/Panel/";
    /// <summary>
    /// Each access goes through `Player.Current`, so after a restart these read the newly loaded
    /// player rather than the one from the first start.
    /// </summary>
    static PlayerData Data { get { return Player.Current.GetPlayerData(); } }
    static int Coins { get { return Player.Current.GetCoins(); } }
    static int Diamonds { get { return Player.Current.GetDiamonds(); } }

    [Fact]
    public void MapShowsNewsAndLoadsATappedStore()
    {
        WithRemoteSettings("{\"NewsMessage\":\"Summer sale in every shop this week!\"}", () =>
        {
            // A delivery time of 0 is already past, so the Victoria location pointer is expected
            // to show its alert marker.
            StartMap(d => d.PendingOrders.Add(new PendingOrder("Hat_Stand", "Victoria", 0)));
            Assert.NotNull(Find("MapUI/LocationPointers/LocationPointer(Clone)/Alert"));
            // Without the development flag of `StartMap`, no cheat canvas is created.
            Assert.Null(Find("CheatCanvas(Clone)"));
            // The remote news arrives after the first map start: the next visit shows it.
            Game.Current.LoadScene("MapScene", false);
            TestGame.Wait(1);
            Assert.Equal("Summer sale in every shop this week!", TestGame.Label(T + "Text"));
            // The shown news text is stored as the last seen message, which ties the profile to
            // the current remote value.
            Assert.Equal(GameValues.NewsMessage, Data.LastSeenNewsMessage);
            Tap(T + "OkayButton");
            // Tapping the store on the map loads its scene, awaited for up to 5 seconds.
            Tap("Victoria");
            WaitForScene("Victoria", 5);
        });
    }

    [Fact]
    public void MissionsPayWhenCompleteAndRenew()
    {
        StartMap();
        Quest easy = Data.ActiveQuests[0];
        // Firing the quest's own trigger with its full target completes it in one step, so the bar
        // reads target/target.
        Player.Current.QuestTrigger(easy.Trigger, easy.Target, easy.FilterStrings);
        Tap("MapUI/MissionButton");
        Assert.Equal(easy.Target + "/" + easy.Target, TestGame.Label(Q + "Quest1/Active/ProgressBar/Progress"));
        // An incomplete mission offers no collect button.
        Assert.Null(Find(Q + "Quest3/Active/CollectButton"));
        // Collecting the first mission is expected to give 1000 coins: the profile's starting
        // coins plus this mission's reward.
        Tap(Q + "Quest1/Active/CollectButton");
        Assert.Equal(1000, Coins);
        Assert.Equal(easy.Description, Sent("mission_completed").Parameters["mission"]);
        Assert.Equal("mission", Sent("notification_scheduled").Parameters["type"]);
        // Both forms are accepted because the cooldown countdown may already have ticked below
        // twelve hours when the label is read.
        Assert.Matches("^Next mission available: (12h|11h 59m)", TestGame.Label(Q + "Quest1/Collected/Cooldown"));
        // The collect time is moved back one minute past the cooldown, converted to milliseconds
        // (minutes × 60000). After a short wait the map replaces the collected quest.
        easy.CollectedTimeStamp -= (GameValues.QuestCooldownInMinutes + 1) * 60000L;
        TestGame.Wait(0.1f);
        Assert.DoesNotContain(Data.ActiveQuests, q => ReferenceEquals(q, easy));
        // The third slot's label must match the third active quest after the replacement.
        Assert.Equal(Data.ActiveQuests[2].Description, TestGame.Label(Q + "Quest3/Active/Description"));
        TestGame.AssertNoErrors();
    }

    [Fact]
    public void DailyRewardPaysOncePerDay()
    {
        string dir = StartMap(d => d.DailyRewardsCollected = 1);
        // With one reward already collected, the dialog offers the second day's card.
        Assert.Equal("Day 2", TestGame.Label("MapUI/DailyRewardDialog/Panel/Cards/Day(Clone)/Title"));
        Tap("MapUI/DailyRewardDialog/Panel/CollectButton");
        // 80 diamonds is the starting 70 plus the day-2 reward.
        Assert.Equal(80, Diamonds);
        Assert.Equal(2, Data.DailyRewardsCollected);
        // The next daily bonus is scheduled under the ID stored in the profile.
        Assert.Contains(NPBinding.NotificationService.Scheduled, n => n.GetNotificationID() == Data.DailyBonusNotificationId);
        TestGame.WaitUntil(() => Find("MapUI/DailyRewardDialog") == null, 3);
        // Quitting and starting again on the same data directory checks that the collected reward
        // was saved. The dialog must not come back on the same day.
        EngineHost.Quit();
        TestGame.Start("MapScene", dir);
        TestGame.Wait(1);
        Assert.Null(Find("MapUI/DailyRewardDialog"));
        TestGame.AssertNoErrors();
    }

    [Fact]
    public void RatingSurveySendsStarsAndPays()
    {
        // Fifteen finished levels make the map open the rating dialog on its own.
        StartMap(d => d.LevelsFinished = 15);
        Tap(R + "Intro/StartButton");
        Assert.Equal("How much fun is the game?", TestGame.Label(R + "Rating/Question"));
        // The Next button only appears once a star has been chosen.
        Assert.Null(Find(R + "Rating/NextButton"));
        foreach (string star in new[] { "Star4", "Star2", "Star5" })
        {
            Tap(R + "Rating/Stars/" + star);
            Tap(R + "Rating/NextButton");
        }
        // The rating event carries the answers in the order they were given.
        Assert.Equal(new object[] { 4, 2, 5 }, Sent("rating").Parameters.Values.ToArray());
        Tap(R + "End/FinishButton");
        // Finishing the survey pays 20 diamonds (70 → 90) and marks the game as rated.
        Assert.Equal(90, Diamonds);
        Assert.True(Data.RatedGame);
        Assert.Null(Find("MapUI/RatingDialog(Clone)"));
        TestGame.AssertNoErrors();
    }

    [Fact]
    public void StoryPhoneChatsAndVisits()
    {
        StartMap();
        Tap("MapUI/PhoneButton");
        // The single contact starts with one unread message.
        Assert.Equal("1", TestGame.Label(P + "Contacts/Content/Contact/Unread/Count"));
        Tap(P + "Contacts/Content/Contact");
        string chat = P + "Chat/";
        Tap(chat + "TapToContinue");
        Assert.NotNull(Find(chat + "Scroll/Content/Reply"));
        // Offline the chat runs on the device clock: the typing time passes, then the message's.
        StorylineProgress progress = Player.Current.GetStorylineProgressForContact("Victoria");
        // Moving the last message time back by 460 covers the typing delay but not the message's
        // own delay, so only the typing indicator is visible.
        progress.LastMessageTime -= 460;
        TestGame.Wait(0.1f);
        Assert.NotNull(Find(chat + "Scroll/Content/Typing"));
        Assert.Null(Find(chat + "Scroll/Content/Received(Clone)"));
        // The further 2000 covers both delays, so the typing indicator is replaced by the received
        // message.
        progress.LastMessageTime -= 2000;
        TestGame.Wait(0.1f);
        Assert.Null(Find(chat + "Scroll/Content/Typing"));
        Tap(chat + "Scroll/Content/Received(Clone)/VisitButton");
        // Visiting from message 2 advances the story index to 2 and hands that message's story
        // animation to the next level.
        Assert.Equal(2, progress.StoryIndex);
        Assert.Equal("message", Sent("notification_scheduled").Parameters["type"]);
        Assert.Same(StoryDatabase.GetDatabase().Storylines[0].Messages[2].StoryAnimation, Game.Current.AnimationToPlayInLevel);
        WaitForScene("VictoriaStory", 5);
    }

    [Fact]
    public void TutorialsWaitAndPauseUntilSeen()
    {
        // An empty seen list makes the first map tutorial show at start.
        StartMap(d => d.TutorialsSeen.Clear());
        Assert.StartsWith("This is the map", TestGame.Label(T + "Text"));
        // The tutorial pauses the game with a time scale of 0 until it is dismissed.
        Assert.Equal(0, Time.timeScale);
        Tap(T + "OkayButton");
        TestGame.Wait(0.5f);
        Assert.Equal(1, Time.timeScale);
        // Only the dismissed tutorial is recorded; the others stay unseen.
        Assert.Equal(new[] { "map_scene" }, Data.TutorialsSeen);
        Data.LevelsFinished = 1;
        // With only one finished level, the level-event tutorial is not shown.
        Game.Current.ShowTutorial("level_event");
        Assert.False(Game.Current.ShowingTutorialOrMessage());
        // A tutorial given a target moves that button under its dialog, so the button is tapped by
        // its bare name. Tapping it puts it back under MapUI and opens the story dialog.
        Game.Current.ShowTutorial("story_phone", MapUI.Current.PhoneButton);
        Assert.Equal("TutorialDialog(Clone)", MapUI.Current.PhoneButton.transform.parent.name);
        Tap("PhoneButton");
        Assert.Equal("MapUI", MapUI.Current.PhoneButton.transform.parent.name);
        Assert.True(MapUI.Current.StoryDialog.Opened);
        Assert.Contains("story_phone", Data.TutorialsSeen);
        TestGame.AssertNoErrors();
    }

    [Fact]
    public void CurrencyBuysCoinsAndLevelsUp()
    {
        StartMap();
        string bar = "CurrencyCanvas(Clone)/";
        Tap(bar + "Bar/Coins/BuyCoinsButton");
        // Pack3 leaves the 70 diamonds unchanged, so nothing is bought. Pack0 then costs 30 (70 →
        // 40), and the coin bar counts up from 800 to 1800.
        Tap(bar + "BuyCoinsDialog/Pack3");
        Assert.Equal(70, Diamonds);
        Tap(bar + "BuyCoinsDialog/Pack0");
        Assert.Equal(40, Diamonds);
        TestGame.WaitUntil(() => TestGame.Label(bar + "Bar/Coins/Amount") == "1800", 5);
        // 300 experience reaches player level 2. The floaters drive the badge, which the test
        // waits to show "2".
        Player.Current.AddPlayerExperience(300);
        CurrencyOverview.Current.CreateExperienceFloaters(Vector3.zero, 300);
        TestGame.WaitUntil(() => TestGame.Label(bar + "Bar/Level/Badge/Level") == "2", 5);
        TestGame.AssertNoErrors();
    }

    [Fact]
    public void NotificationOpensItsScene()
    {
        // Every tutorial is marked seen, so no dialog pauses the scene changes in this test.
        StartMap(d => d.TutorialsSeen.AddRange(TutorialDatabase.GetDatabase().Tutorials.Select(t => t.Tag)));
        Tap("Victoria");
        WaitForScene("Victoria", 5);
        var item = Resources.Load<PlacementItem>("ProductDatabase/Hat_Stand");
        // The returned notification ID is what later opens the notification from the map.
        string id = NotificationManager.AddDeliveryNotification(item);
        Game.Current.LoadScene("MapScene", false);
        WaitForScene("MapScene", 5);
        Assert.True(NPBinding.NotificationService.OpenNotification(id));
        // Opening the delivery notification reports its type and loads the store it belongs to.
        Assert.Equal("delivery", Sent("notification_opened").Parameters["type"]);
        WaitForScene("Victoria", 5);
    }

    [Fact]
    public void CheatsWorkInADevelopmentBuild()
    {
        string dir = StartMap(d => d.ScenePlacementConfiguration.Add(new ScenePlacementConfiguration("Victoria")), true);
        // The far-future delivery time keeps the order pending until the cheat makes it due.
        Data.PendingOrders.Add(new PendingOrder("Hat_Stand", "Victoria", long.MaxValue / 2));
        Player.Current.GetStorylineProgressForContact("Victoria").MessageIndex = 2;
        Tap("CheatCanvas(Clone)/CheatsButton");
        // The first tap on the cheats button leaves the button list hidden; only the second tap
        // opens it.
        Assert.Null(Find("CheatCanvas(Clone)/Buttons"));
        Tap("CheatCanvas(Clone)/CheatsButton");
        // `Skip(1)` drops the first Button found under the list, leaving the nine cheat buttons as
        // indices 0–8.
        Button[] cheats = Find("CheatCanvas(Clone)/Buttons").GetComponentsInChildren<Button>().Skip(1).ToArray();
        Assert.Equal(9, cheats.Length);
        Action<int> press = i => GameHost.Tap(cheats[i].gameObject);
        press(0); press(1); press(2);
        // The first three cheats add 10000 coins to 800, 1000 diamonds to 70, and 150 experience.
        Assert.Equal((10800, 1070, 150), (Coins, Diamonds, Player.Current.GetPlayerExperience()));
        press(3);
        Assert.True(Data.PendingOrders[0].DeliveryTime <= Game.Current.GetUnixTime());
        press(4);
        Assert.All(Data.ActiveQuests, q => Assert.True(q.IsCompleted()));
        press(5);
        Assert.Equal(3, Player.Current.GetStorylineProgressForContact("Victoria").MessageIndex);
        press(8);
        Assert.Contains(NPBinding.NotificationService.Scheduled, n => n.AlertBody == "alert body");
        press(6);
        // Cheat 6 brings the coins back to 800 while the finished-level count stays at 2.
        Assert.Equal((800, 2), (Coins, Data.LevelsFinished));
        // The save file is deleted first, so only cheat 7 can have written it again.
        File.Delete(Path.Combine(dir, "PlayerProfile.sav"));
        press(7);
        Assert.True(File.Exists(Path.Combine(dir, "PlayerProfile.sav")));
        TestGame.AssertNoErrors();
    }
}
