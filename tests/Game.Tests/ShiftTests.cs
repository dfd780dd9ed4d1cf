// The shift in the host's store "Victoria": customers order, are served and pay, or leave angry; the shift ends
// with the score dialog and Player.FinishLevel; level events.
using System.Linq;
using UnityEngine;
using Xunit;

public class ShiftTests : System.IDisposable
{
    /// <summary>
    /// xUnit disposes the class after each test, so every test also fails if the game logged an
    /// error.
    /// </summary>
    public void Dispose() { TestGame.AssertNoErrors(); }

    static Level StartStore()
    {
        TestGame.EnterStore();
        // Customers go straight to the counter and order perfume only (the other stations have their own tests).
        Object.FindObjectOfType<SpawnStation>().NextStations.RemoveAll(s => !(s is OrderQueueStation));
        Object.FindObjectOfType<OrderQueueStation>().ProductPlaces = new[] { GameObject.Find("PerfumePlacement").GetComponent<Placement>() };
        return Level.Current;
    }

    static Customer OrderingCustomer()
    {
        // The wait needs both a customer with an order and a visible order balloon, so the counter
        // is ready to be served.
        TestGame.WaitUntil(() => Object.FindObjectsOfType<Customer>().Any(c => c.HasOrder() && TestGame.Find("OrderBalloon(Clone)") != null));
        return Object.FindObjectsOfType<Customer>().First(c => c.HasOrder());
    }

    static void Serve(Customer customer)
    {
        // `ToList` copies the order, so the hero gets one tap on the perfume counter per product
        // ordered at the start.
        foreach (Product unused in customer.Order.ToList())
            TestGame.Tap("Perfume_Counter(Clone)");
        TestGame.WaitUntil(() => Hero.Current.GetActiveTasks().Count == 0);
        TestGame.Wait(1);
        // Tapping the customer's order balloon hands over the products. The wait then checks that
        // they moved to the unpaid items and that the order is empty.
        GameHost.Tap(customer.GetActiveTaskOfType<OrderTask>().GetOrderBalloon().gameObject);
        TestGame.WaitUntil(() => customer.UnpaidItems.Count > 0 && !customer.HasOrder());
    }

    [Fact]
    public void EnteringTheStoreReachesFreeWalkWithTheStartShiftButton()
    {
        TestGame.Start("Victoria");
        TestGame.WaitUntil(() => Level.Current != null && Level.Current.GetGameState() == GameState.FreeWalk, 5);
        // The level's tutorial shows and holds the game until it is tapped away.
        Assert.True(Game.Current.ShowingTutorialOrMessage());
        Assert.Equal(0, Time.timeScale);
        TestGame.Tap("TutorialDialog(Clone)/Panel/OkayButton");
        Assert.True(Player.Current.HasSeenTutorial("first_level"));
        Assert.NotNull(TestGame.Find("InGameUICanvas(Clone)/LevelUI/StartShiftButton"));
        Assert.NotNull(GameUI.Current);
        Assert.NotNull(Tray.Main);
    }

    [Fact]
    public void AServedCustomerPaysTheProductsValueAtTheRegister()
    {
        StartStore();
        TestGame.Tap("StartShiftButton");
        Customer customer = OrderingCustomer();
        Serve(customer);
        // The price and the profit are captured before the register tap, so the assertion can
        // check that profit rose by exactly the price.
        int paid = customer.UnpaidItems.Sum(p => p.Value), profit = Level.LevelStats.Profit;
        Assert.True(paid >= 10);
        TestGame.WaitUntil(() => TestGame.Find("PayBalloon(Clone)") != null);
        TestGame.Tap("CashRegister");
        TestGame.WaitUntil(() => customer.UnpaidItems.Count == 0);
        Assert.Equal(profit + paid, Level.LevelStats.Profit);
        // Unity's equality reports a destroyed object as null, so this waits until the customer
        // has left the scene.
        TestGame.WaitUntil(() => customer == null);
    }

    [Fact]
    public void AnUnservedCustomerLeavesAngry()
    {
        StartStore();
        TestGame.Tap("StartShiftButton");
        Customer customer = OrderingCustomer();
        // With up to 120 seconds allowed, the mood drains to 0 without service and an "Angry!!!"
        // log line is expected.
        TestGame.WaitUntil(() => customer.GetMood() == 0, 120);
        Assert.Contains("Angry!!!", TestGame.Logs);
        TestGame.WaitUntil(() => customer == null, 20);
        Assert.Equal(0, Level.LevelStats.Profit);
    }

    [Fact]
    public void ACustomerLeavingWithinTenSecondsGetsNoQuickBonus()
    {
        StartStore();
        TestGame.Tap("StartShiftButton");
        // Dropping the mood by the maximum at once makes the customer leave within seconds of
        // arriving. No quick bonus is added, so the score stays 0.
        OrderingCustomer().ChangeMood(-Customer.MaxMood);
        TestGame.Wait(1);
        Assert.Equal(0, Level.LevelStats.Score);
    }

    [Fact]
    public void ACustomerJoinsALongerLineWhenTheFirstIsFull()
    {
        StartStore();
        var counter = Object.FindObjectOfType<OrderQueueStation>();
        QueueLine left = counter.QueueLines[0], right = counter.QueueLines[1];
        // The right line has a fourth place; with three waiting in each line only it has room.
        right.QueuePositions = right.QueuePositions.Append(new QueuePosition(right.transform)).ToArray();
        // Placeholder customers, each given a NavMeshAgent, fill places without walking there.
        Customer NewCustomer() { return new GameObject("Waiting", typeof(UnityEngine.AI.NavMeshAgent)).AddComponent<Customer>(); }
        // The left line is filled completely and the right line's first three places, so only the
        // added fourth place is free.
        foreach (QueuePosition place in left.QueuePositions.Concat(right.QueuePositions.Take(3)))
            place.Customer = NewCustomer();
        Customer newcomer = NewCustomer();
        counter.OnCustomerEnter(newcomer);
        Assert.True(right.HasOccupant(newcomer));
    }

    [Fact]
    public void TheShiftEndsAndFinishLevelPaysAndLevelsUp()
    {
        Level level = StartStore();
        // A single customer lets the shift end after one sale.
        Level.LevelStats.CustomersToSpawn = 1;
        Player.Current.GetPlayerData().Experience = 299;   // one point short of level 2 (300)
        int coins = Player.Current.GetCoins();
        TestGame.Tap("StartShiftButton");
        Serve(OrderingCustomer());
        TestGame.WaitUntil(() => TestGame.Find("PayBalloon(Clone)") != null);
        TestGame.Tap("CashRegister");
        TestGame.WaitUntil(() => TestGame.Find("ScoreDialog(Clone)") != null, 20);
        Assert.Equal(GameState.PostShift, level.GetGameState());
        // The star bonus is 5 × (1 + … + stars), e.g. 3 stars give 3·4/2·5 = 30. The product
        // stars·(stars+1) is always even, so the integer division is exact.
        int stars = Level.LevelStats.GetStarsAchieved(), earned = Level.LevelStats.Profit + stars * (stars + 1) / 2 * 5;
        TestGame.Wait(3);
        TestGame.Tap("ScoreDialog(Clone)/ScoreCard/ContinueButton");
        Assert.Equal(coins + earned, Player.Current.GetCoins());
        Assert.Equal(1, Player.Current.GetPlayerData().LevelsFinished);
        Assert.Equal(2, Player.Current.GetPlayerLevel());
        // Continuing leaves the level; the wait ends when another level has been loaded.
        TestGame.WaitUntil(() => Level.Current != level && Level.Current != null, 10);
    }

    [Fact]
    public void AnAdWatchedWhileTheScoreCountsUpLetsTheCountFinish()
    {
        StartStore();
        Level.LevelStats.CustomersToSpawn = 1;
        TestGame.Tap("StartShiftButton");
        Serve(OrderingCustomer());
        TestGame.WaitUntil(() => TestGame.Find("PayBalloon(Clone)") != null);
        TestGame.Tap("CashRegister");
        TestGame.WaitUntil(() => TestGame.Find("ScoreDialog(Clone)") != null, 20);
        // Tapping the ad button during the count-up must still let the count finish: the high
        // score becomes profit plus the star bonus.
        TestGame.Tap("ScoreDialog(Clone)/ScoreCard/DoubleRewardButton");
        TestGame.Wait(5);
        int stars = Level.LevelStats.GetStarsAchieved();
        Assert.Equal(Level.LevelStats.Profit + stars * (stars + 1) / 2 * 5, Player.Current.GetPlayerData().HighScore);
    }

    [Fact]
    public void FromTheSecondFinishedLevelAnEventStartsWithItsPopupAndChangesTheBalance()
    {
        Level level = StartStore();
        Player.Current.GetPlayerData().LevelsFinished = 2;
        // Keeping only the Blue Monday event makes the event chosen at shift start known, so its
        // popup title and star scores can be checked.
        level.LevelEvents = new[] { level.LevelEvents.OfType<BlueMondayEvent>().Single() };
        TestGame.Tap("StartShiftButton");
        Assert.IsType<BlueMondayEvent>(level.LevelEvent);
        Assert.Equal("Blue Monday", TestGame.Label("InGameUICanvas(Clone)/EventPopup/Title"));
        // (8 customers * 5 + quick 1 + combo 1 + mouse 3) = 45, times auto balance 0.9 and the event's 0.8: 32, not 40.
        Assert.Equal(new[] { 19, 26, 32 }, Level.LevelStats.StarScores);
    }
}
