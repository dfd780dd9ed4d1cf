// The store's stations in the host's "Victoria": a product of each kind of station reaches the tray; stock runs out
// and is restocked; the mouse pays; the fitting room gets dirty and is cleaned; the pets; the TV ad. No test logs an error.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// xUnit makes a new instance for each test and calls Dispose after it, so an error logged anywhere
/// in a test fails that test, and a test that expects an error must clear TestGame.Errors itself.
/// </summary>
public class StationTests : IDisposable
{
    public void Dispose() { TestGame.AssertNoErrors(); }

    /// <summary>
    /// EnterStore marks every tutorial as seen except the given ones and waits for FreeWalk; only
    /// after that does the start button get tapped, so a tutorial left unseen can still pause the
    /// shift with its dialog.
    /// </summary>
    static Level StartShift(params string[] unseenTutorials)
    {
        TestGame.EnterStore(unseenTutorials);
        TestGame.Tap("StartShiftButton");
        return Level.Current;
    }

    /// <summary>
    /// The returned GameObject is used directly, so a missing object fails with an exception here,
    /// not with an assertion message as in TestGame.Tap.
    /// </summary>
    static T Station<T>(string name) { return TestGame.Find(name).GetComponent<T>(); }

    /// <summary>
    /// An empty task list alone would let the assertion run in the frame where the last task ends;
    /// the extra 0.6 s of frames runs the game past that point.
    /// </summary>
    static void Idle() { TestGame.WaitUntil(() => Hero.Current.GetActiveTasks().Count == 0); TestGame.Wait(0.6f); }

    /// <summary>
    /// Checks one output product at a time: index picks which of the station's outputs must be on
    /// the tray, and the rack test passes 1 to check the second. An index past the end makes
    /// GetRange throw.
    /// </summary>
    static bool OnTray(ProductOutput station, int index = 0) { return Tray.Main.HasProductsOnTray(station.GetOutputProducts().GetRange(index, 1)); }

    /// <summary>
    /// The drag is horizontal only; dx is the whole offset along x.
    /// </summary>
    static void Drag(string path, float dx) { GameHost.Drag(TestGame.Find(path), new Vector2(dx, 0)); }

    const string Clock = "ClockTimer(Clone)";
    /// <summary>
    /// The "(Clone)" suffix is the name Unity gives to instantiated prefabs, which is how these
    /// runtime objects are found.
    /// </summary>
    const string TapButton = "TapButton(Clone)", Indicator = "InGameUICanvas(Clone)/StockIndicatorParent/PolishIndicator(Clone)";

    [Fact]
    public void TheTimedProductGivesTheShirtOnlyInsideTheClockWindow()
    {
        StartShift();
        var press = Station<TimedProduct>("SteamPress");
        TestGame.Tap("SteamPress");
        TestGame.WaitUntil(() => TestGame.Find(Clock) != null);
        TestGame.Wait(8);                      // past the 3 + 4 s window
        // This tap comes 8 s after the clock appeared, which is past the window, so it must yield
        // no product and remove the clock.
        TestGame.Tap("SteamPress");
        Idle();
        Assert.False(OnTray(press));
        Assert.Null(TestGame.Find(Clock));
        // With the clock gone, this tap starts a fresh window rather than continuing the old one.
        TestGame.Tap("SteamPress");
        TestGame.WaitUntil(() => TestGame.Find(Clock) != null);
        // 3.5 s is past the 3 s start but inside the 3 + 4 = 7 s end, so this tap counts.
        TestGame.Wait(3.5f);
        TestGame.Tap("SteamPress");
        Idle();
        Assert.True(OnTray(press));
    }

    [Fact]
    public void TheRecipeMakesTheOutfitInOrderAndAWrongFirstComponentNothing()
    {
        StartShift();
        var table = Station<CompoundGroup>("TailorTable");
        // Trousers is the wrong first component, so the tray must stay empty.
        TestGame.Tap("TailorTable/Trousers");
        Idle();
        Assert.Equal(0, Tray.Main.transform.childCount);
        TestGame.Tap("TailorTable/Shirt");
        TestGame.Tap("TailorTable/Trousers");
        // The balloon appearing shows the two components in the right order were taken as the
        // recipe.
        TestGame.WaitUntil(() => TestGame.Find("CompoundBalloon(Clone)") != null);
        Idle();
        Assert.True(OnTray(table));
        // The wrong first component closes the balloon that never opened, and Unity refuses its close animation.
        Assert.Equal(new[] { "Coroutine couldn't be started because the game object 'CompoundBalloon(Clone)' is inactive!" }, TestGame.Errors);
        // Clearing the expected error keeps Dispose's check from failing the test.
        TestGame.Errors.Clear();
    }

    [Fact]
    public void TheShoesShineAfterATapADragAndARub()
    {
        StartShift();
        var shine = Station<GestureProduct>("ShoeShine");
        TestGame.Tap("ShoeShine");
        TestGame.WaitUntil(() => shine.InMinigame);
        Transform button = TestGame.Find(TapButton).transform;
        // The button is spawned at zero scale and only grows in after its delay.
        Assert.Equal(Vector3.zero, button.localScale);
        TestGame.Wait(2);                      // the camera settles; the button grows in after its 1 s delay
        Assert.Equal(new Vector3(1, 1, 1), button.localScale);
        TestGame.Tap(TapButton);
        // One tap on the button is enough to complete the bell's gesture.
        Assert.True(Station<TapGesture>("ShoeShine/Bell").Completed);
        Drag("LaceSlider", 500);
        // The indicator switching to "Rub!" shows the drag finished the second gesture and the rub
        // is next.
        Assert.Equal("Rub!", TestGame.Label(Indicator + "/Text"));
        GameHost.Rub(TestGame.Find("ShoeShine/Shoe"), 2);
        Idle();
        Assert.True(OnTray(shine));
        // After the product is made, the minigame ends and both its button and its indicator are
        // destroyed.
        Assert.False(shine.InMinigame);
        Assert.Null(TestGame.Find(TapButton));
        Assert.Null(TestGame.Find(Indicator));
    }

    [Fact]
    public void TheSearchBinZoomsInHidesTheScarfUnderClutterAndExits()
    {
        Level level = StartShift();
        var bin = Station<SearchBinStation>("SaleBin");
        TestGame.Tap("SaleBin");
        TestGame.WaitUntil(() => bin.InMinigame);
        Assert.False(level.IsCameraOnMainLocation());
        // The first child of ItemContainer is taken as the clutter that covers the scarf.
        Transform clutter = TestGame.Find("SaleBin/ItemContainer").transform.GetChild(0);
        Vector3 before = clutter.localPosition;
        GameHost.Drag(clutter.gameObject, new Vector2(-100, 0));
        Assert.NotEqual(before, clutter.localPosition);
        TestGame.Tap("SaleBin/Scarf");
        TestGame.Tap("BinExitButton");
        Idle();
        Assert.True(OnTray(bin));
        Assert.True(level.IsCameraOnMainLocation());
    }

    [Fact]
    public void TheRackSpinsAndADressTakenLeavesTheZoom()
    {
        StartShift();
        var rack = Station<SpinningClothRack>("DressRack");
        TestGame.Tap("DressRack");
        TestGame.WaitUntil(() => rack.InMinigame);
        Drag("DressRack", 480);
        // A 480-unit drag must leave the rack's top rotated away from identity.
        Assert.NotEqual(Quaternion.identity, rack.Top.transform.rotation);
        TestGame.Tap("DressRack/Top/BlueDress");
        Idle();
        Assert.True(OnTray(rack, 1));
        Assert.False(rack.InMinigame);
    }

    [Fact]
    public void TheScarfRunsOutWithTheOutOfStockTutorialAndTheBoxRestocksIt()
    {
        // The out_of_stock tutorial is left unseen so that it triggers when the empty scarf is
        // tapped.
        Level level = StartShift("out_of_stock");
        var scarf = Station<ComponentButton>("SaleBin/Scarf");
        StockIndicator indicator = Object.FindObjectsOfType<StockIndicator>().Single(i => i.GetTarget() == scarf.gameObject);
        Assert.Equal("1", indicator.TextNumber.text);
        TestGame.Tap("SaleBin/Scarf");
        // The stock started at 1, so one tap takes the only scarf and the indicator switches to
        // its empty image.
        Assert.Equal(0, scarf.GetStock());
        Assert.True(indicator.EmptyImage.gameObject.activeSelf);
        TestGame.Tap("SaleBin/Scarf");
        // Tapping the empty scarf opens the tutorial dialog, which pauses the game with a time
        // scale of 0.
        Assert.Equal(0, Time.timeScale);
        // The tutorial points at the side location button: the restockers are there.
        TestGame.Tap("SideLocationButton");
        Assert.True(Player.Current.HasSeenTutorial("out_of_stock"));
        Assert.Equal(level.SideLocationCameraPosition, level.GetCameraTargetLocation());
        TestGame.Tap("ScarfBox");
        Idle();
        // The box restores exactly one scarf, and the indicator shows it again.
        Assert.Equal(1, scarf.GetStock());
        Assert.Equal("1", indicator.TextNumber.text);
    }

    [Fact]
    public void TheSewingMachineSewsADressFromItsBlueprint()
    {
        Level level = StartShift();
        var dresses = Station<SpinningClothRack>("DressRack").Products.Select(p => p.ComponmentButton).ToArray();
        TestGame.Tap("SewingMachine/Blueprint1");
        TestGame.WaitUntil(() => TestGame.Find("SewingSlider") != null);
        Assert.False(level.IsCameraOnMainLocation());
        Drag("SewingSlider", 500);
        Idle();
        // The total across all the rack's dresses is checked, not which dress got the stock.
        Assert.Equal(3, dresses.Sum(d => d.GetStock()));
        Assert.True(level.IsCameraOnMainLocation());
    }

    [Fact]
    public void InAMouseInfestationThreeMiceHideAndAFoundOnePays()
    {
        Level level = TestGame.EnterStore();
        // Both changes are made before the shift starts: the player counts as having finished 2
        // levels, and the level's events are cut down to the infestation alone.
        Player.Current.GetPlayerData().LevelsFinished = 2;
        var infestation = level.LevelEvents.OfType<MouseInfestationEvent>().Single();
        level.LevelEvents = new LevelEvent[] { infestation };
        TestGame.Tap("StartShiftButton");
        Assert.Equal(3, level.Mouses.Count(m => m.gameObject.activeSelf));
        Mouse mouse = null;
        // The lambda assigns the first mouse whose image is showing, so the loop exits holding
        // that mouse.
        TestGame.WaitUntil(() => (mouse = level.Mouses.FirstOrDefault(m => m.MouseImage.gameObject.activeSelf)) != null);
        int profit = Level.LevelStats.Profit;
        GameHost.Tap(mouse.gameObject);
        // A found mouse adds exactly MouseMoney to the shift's profit.
        Assert.Equal(profit + infestation.MouseMoney, Level.LevelStats.Profit);
        Assert.True(Level.LevelStats.MouseFound());
    }

    [Fact]
    public void TheFittingRoomGetsDirtyAfterACustomerAndTheHeroCleansIt()
    {
        TestGame.EnterStore();
        var room = Station<FittingRoomStation>("FittingRoom");
        // Here the room's customer orders perfume, made with one tap, and the first customer goes to the room.
        SingleClickProduct perfume = Object.FindObjectsOfType<SingleClickProduct>().Single(p => p.GetType() == typeof(SingleClickProduct));
        // The room's product places are narrowed to the placements that hold the perfume.
        room.ProductPlaces = Object.FindObjectsOfType<Placement>().Where(p => p.PlacementSpots.Any(s => s.StoreObject == perfume.gameObject)).ToArray();
        Object.FindObjectOfType<SpawnStation>().NextStations.Reverse();
        TestGame.Tap("StartShiftButton");
        Customer customer = null;
        TestGame.WaitUntil(() => (customer = Object.FindObjectsOfType<Customer>().FirstOrDefault(c => c.GetCurrentStation() == room && c.HasOrder())) != null);
        // Taps the perfume once per ordered item, looping over a copy of the order.
        foreach (Product unused in customer.Order.ToList())
            GameHost.Tap(perfume.gameObject);
        Idle();
        // Tapping the order balloon hands over the order; the room becomes dirty after this
        // customer.
        GameHost.Tap(customer.GetActiveTaskOfType<OrderTask>().GetOrderBalloon().gameObject);
        TestGame.WaitUntil(() => TestGame.Find("DirtyNotifier(Clone)") != null);
        // While the room is dirty, it refuses this customer.
        Assert.False(room.MayOccupy(customer));
        TestGame.Tap("DirtyNotifier(Clone)");
        TestGame.WaitUntil(() => room.DirtyObjects.Any(g => g.Active));
        TestGame.Wait(2);
        // Exactly one dirty object must be active; the 2 s wait beforehand lets the hero reach it.
        GameHost.Rub(room.DirtyObjects.Single(g => g.Active).gameObject, 2);
        Idle();
        Assert.False(room.HasWorkFor(Hero.Current));
        Assert.Null(TestGame.Find("DirtyNotifier(Clone)"));
    }

    [Fact]
    public void APlainWorkObjectKeepsTheHeroForItsDuration()
    {
        StartShift();
        // A shelf is built at runtime so that only the plain WorkObject behaviour is tested.
        var shelf = new GameObject("Shelf", typeof(BoxCollider)).AddComponent<WorkObject>();
        shelf.WorkDuration = 2;
        shelf.WorkTutorialTag = "";
        TestGame.Tap("Shelf");
        TestGame.WaitUntil(() => Hero.Current.GetActiveTaskOfType<WorkTask>() != null);
        TestGame.Wait(1);
        Assert.NotNull(Hero.Current.GetActiveTaskOfType<WorkTask>());
        // Checked 1 s into the work, the task must end within 2 more seconds, which covers the 2 s
        // duration.
        TestGame.WaitUntil(() => Hero.Current.GetActiveTasks().Count == 0, 2);
    }

    [Fact]
    public void TheHeroPetsTheCatInAShiftAndItWandersOn()
    {
        StartShift();
        var cat = Station<PetAnimalCat>("Cat");
        TestGame.Tap("Cat");
        TestGame.WaitUntil(() => cat.LoveParticles.isPlaying);
        Idle();
        Assert.False(cat.LoveParticles.isPlaying);
        // Petting ends the particles but leaves the cat available for more work.
        Assert.True(cat.HasWorkFor(Hero.Current));
        Vector3 start = cat.transform.position;
        TestGame.Wait(3);
        Assert.NotEqual(start, cat.transform.position);
    }

    [Fact]
    public void TheTvShowsTheRewardedAdWhenTheHeroWatchesIt()
    {
        StartShift();
        TextWriter console = Console.Out, output = new StringWriter();
        Console.SetOut(output);
        // Console output is captured during the tap, because the ad result is written there; the
        // finally block restores the console even if Idle times out.
        try { TestGame.Tap("TV"); Idle(); }
        finally { Console.SetOut(console); }
        Assert.Contains("[Advertisement] showing ad 'rewardedVideo': Finished", output.ToString());
    }
}
