// Shop editing, purchases, deliveries and trucks (jobs 25 to 30) in the host's store scene "Victoria".
using UnityEngine;
using Xunit;

/// <summary>
/// xUnit makes a new instance for each fact and calls Dispose after it, so every fact here ends by
/// asserting no errors were logged.
/// </summary>
public class EditShopTests : System.IDisposable
{
    public void Dispose() { TestGame.AssertNoErrors(); }

    /// <summary>
    /// Object paths that TestGame.Find, Tap and Label take; Card and Truck build on Dialog and UI.
    /// </summary>
    const string UI = "InGameUICanvas(Clone)/LevelUI/";
    const string Dialog = "EditPlacementDialog(Clone)";
    const string Card = Dialog + "/Editor/Window/Cards/Content/Card";
    const string Truck = UI + "DeliveryTrucksBox/DeliveryTruck";
    const string Popup = "InGameUICanvas(Clone)/DeliveryItemPopup/";
    const string Package = "PackageDialog(Clone)";

    // The store after two finished levels (edit and back buttons shown), its opening and first edit tutorials seen
    // but the given ones.
    static void EnterStore(params string[] unseenTutorials)
    {
        // Starts Victoria with LevelsFinished 2 and marks each of the seven tags seen unless it is
        // named: EnterStore("purchase_item") leaves only purchase_item unseen, so that tutorial
        // runs.
        TestGame.Start("Victoria");
        Player.Current.GetPlayerData().LevelsFinished = 2;
        foreach (string tag in new[] { "first_level", "edit_shop", "edit_placement", "purchase_item", "first_purchase", "first_speedup", "second_level" })
            if (System.Array.IndexOf(unseenTutorials, tag) < 0) Player.Current.AddSeenTutorial(tag);
        TestGame.Wait(2);
    }

    static void OpenPlacement(string placement)
    {
        // EditShopButton is tapped only outside EditShop, so calls can follow one another to
        // switch placement, which also rebuilds the cards.
        if (Level.Current.GetGameState() != GameState.EditShop) TestGame.Tap(UI + "EditShopButton");
        TestGame.Tap(Dialog + "/Buttons/" + placement + "_button");
        TestGame.Wait(1);
    }

    /// <summary>
    /// Each call loads the item from the database afresh.
    /// </summary>
    static PlacementItem Item(string name) { return PlacementItem.LoadFromDatabase(name); }


    // Buys the sneaker rack (2 hours) and pays its delivery with diamonds from its truck.
    static void BuyAndDeliverSneakerRack()
    {
        OpenPlacement("Shoe Placement");
        TestGame.Tap(Card + "(Clone)/Purchase/Buy");
        TestGame.Tap(Truck);
        TestGame.Tap(Popup + "DiamondButton");
        TestGame.Wait(1);
    }

    [Fact]
    public void EditShopOpensAButtonPerPlacementAndItsCards()
    {
        EnterStore("purchase_item");
        OpenPlacement("Station Placement");   // the purchase tutorial reads every card's item
        Assert.Equal("Perfume Counter", TestGame.Label(Card + "/Name"));
        Player.Current.AddSeenTutorial("purchase_item");
        OpenPlacement("Shoe Placement");
        // One EditPlacementButton per Placement in the scene.
        Assert.Equal(Object.FindObjectsOfType<Placement>().Length, TestGame.Find(Dialog + "/Buttons").GetComponentsInChildren<EditPlacementButton>().Length);
        Assert.Equal("Sneaker Rack", TestGame.Label(Card + "(Clone)/Name"));
        Assert.Equal("Hat Stand", TestGame.Label(Card + "(Clone)#1/Name"));
        // The first spot's selected item is Victoria_Sneakers_Laces.
        Assert.Equal(Item("Victoria_Sneakers_Laces"), TestGame.Find(Dialog + "/Editor/Window/Spots/Spot").GetComponent<EditPlacementSpot>().GetSelectedItem());
        Assert.Equal("floor_wood", GameObject.Find("Floor").GetComponent<Renderer>().material.mainTexture.name);
        // Done returns to FreeWalk and removes the dialog.
        TestGame.Tap(UI + "DoneEditShopButton");
        Assert.Equal(GameState.FreeWalk, Level.Current.GetGameState());
        Assert.Null(TestGame.Find(Dialog));
    }

    // A new player's first shop edit after level 1: each tutorial shows on what the next tap needs, the coins are
    // topped up to 300 for it, and the first speed-up of BridaBex is free.
    [Fact]
    public void FirstShopEditRunsItsTutorials()
    {
        // A fresh data dir with one level finished, 120 coins and only first_level seen, so every
        // edit tutorial is unseen.
        string dir = TestGame.NewDataDir();
        var played = new PlayerData { LevelsFinished = 1, Coins = 120 };
        played.TutorialsSeen.Add("first_level");
        TestGame.WriteProfile(dir, played);
        TestGame.Start("Victoria", dir);
        TestGame.Wait(4);
        const string Tutorial = "TutorialDialog(Clone)/";

        TestGame.Tap(Tutorial + "EditShopButton");
        TestGame.Wait(1);
        Assert.Equal("Choose a spot to put a new item.", TestGame.Label(Tutorial + "Panel/Text"));
        // The 120 coins are topped up to 300, exactly the Sneaker Rack's price, so the purchase
        // leaves 0.
        Assert.Equal(300, Player.Current.GetCoins(false));
        TestGame.Tap(Tutorial + "Shoe Placement_button");
        TestGame.Wait(1);
        Assert.Equal("Buy an item for this spot.", TestGame.Label(Tutorial + "Panel/Text"));
        Assert.Equal(Item("Victoria_Sneakers_Laces"), TestGame.Find(Tutorial + "Card").GetComponent<EditPlacementCard>().GetItem());
        TestGame.Tap(Tutorial + "Card");
        TestGame.Tap(Card + "(Clone)/Purchase/Buy");
        TestGame.Wait(1);
        Assert.Equal("Your item is on its way. Deliveries take a while.", TestGame.Label(Tutorial + "Panel/Text"));
        TestGame.Tap(Tutorial + "SpeedUp");
        TestGame.Wait(1);
        // The first speed-up costs 0 diamonds, so the count is still 70 at the end.
        Assert.Equal("0", TestGame.Label(Tutorial + "Diamonds/Amount"));
        TestGame.Tap(Tutorial + "Diamonds");
        TestGame.Wait(2);

        Assert.Equal("Play another shift to earn more.", TestGame.Label(Tutorial + "Panel/Text"));
        Assert.False(Player.Current.IsOrderPending(Item("BridaBex")));
        Assert.Equal(70, Player.Current.GetDiamonds());
        Assert.Equal(0, Player.Current.GetCoins(false));
    }

    [Fact]
    public void PurchaseTakesCoinsAndMakesAPendingOrder()
    {
        EnterStore();
        OpenPlacement("Shoe Placement");
        long before = Game.Current.GetUnixTime();
        TestGame.Tap(Card + "(Clone)/Purchase/Buy");

        // The asserts together imply EnterStore's store starts with 800 coins (100 left after
        // taking 700, 1800 after adding 1000); the Sneaker Rack costs 300, leaving 500.
        Assert.Equal(500, Player.Current.GetCoins());
        PendingOrder order = Player.Current.GetPendingOrder(Item("BridaBex"));
        // Times are in milliseconds (3600000 to an hour): delivery falls 2 hours after the tap,
        // with 5000 of slack for time spent before it.
        Assert.InRange(order.DeliveryTime - before, 2 * 3600000L, 2 * 3600000L + 5000);
        // A notification is scheduled under the order's NotificationID with the delivered message,
        // and the truck button holds this same order.
        Assert.Contains(NPBinding.NotificationService.Scheduled, n => n.GetNotificationID() == order.NotificationID && n.AlertBody == "Sneaker Rack has been delivered!");
        Assert.Same(order, TestGame.Find(Truck).GetComponent<DeliveryTruckButton>().GetOrder());
        // Switching to another placement and back rebuilds the cards, which now show the order's
        // SpeedUp button.
        OpenPlacement("FloorPlacement");
        OpenPlacement("Shoe Placement");
        Assert.NotNull(TestGame.Find(Card + "(Clone)/Delivery/SpeedUp"));
        // The delivery time runs out while the speed-up panel is open: the panel closes with the delivery.
        TestGame.Tap(Card + "(Clone)/Delivery/SpeedUp");
        // Setting DeliveryTime to now makes the delivery due while the speed-up panel is open.
        order.DeliveryTime = Game.Current.GetUnixTime();
        TestGame.Wait(0.5f);
        Assert.NotNull(TestGame.Find(Card + "(Clone)/Unpack"));
        Assert.Null(TestGame.Find(Card + "(Clone)/SpeedUpPanel"));
    }

    [Fact]
    public void TooFewCoinsOrTooLowLevelRefuseThePurchase()
    {
        EnterStore();
        // 800 less 700 leaves 100, under the 300 price, so Buy opens BuyCoinsDialog and makes no
        // order.
        Player.Current.ReduceCoins(700, "test");
        OpenPlacement("Shoe Placement");
        TestGame.Tap(Card + "(Clone)/Purchase/Buy");
        Assert.NotNull(TestGame.Find("CurrencyCanvas(Clone)/BuyCoinsDialog"));
        Assert.False(Player.Current.IsOrderPending(Item("BridaBex")));
        Assert.Equal(100, Player.Current.GetCoins());

        // The wall card's item needs level 3 with two levels finished, so it has no Purchase part
        // and a tap only shows the level message.
        OpenPlacement("WallPlacement");
        Assert.Null(TestGame.Find(Card + "/Purchase"));
        Assert.Equal("3", TestGame.Label(Card + "/LevelRequired/Level"));
        TestGame.Tap(Card);
        Assert.Equal("You need a higher level for this item.", TestGame.Label("TutorialDialog(Clone)/Panel/Text"));
        Assert.False(Player.Current.IsOrderPending(Item("Neon_Sign")));
    }

    [Fact]
    public void TruckSpeedUpTakesDiamondsAndMovesTheDeliveryTime()
    {
        EnterStore();
        OpenPlacement("Shoe Placement");
        TestGame.Tap(Card + "(Clone)/Purchase/Buy");
        PendingOrder order = Player.Current.GetPendingOrder(Item("BridaBex"));
        // The ID is copied first so its removal from Scheduled can be checked after the speed-up.
        string notification = order.NotificationID;
        TestGame.Tap(Truck);
        Assert.Equal("10", TestGame.Label(Popup + "DiamondButton/DiamondAmountText"));
        TestGame.Tap(Popup + "DiamondButton");

        // 70 diamonds less the 10 shown on the button leaves 60; the delivery time is moved to
        // now.
        Assert.Equal(60, Player.Current.GetDiamonds());
        Assert.True(order.DeliveryTime <= Game.Current.GetUnixTime());
        Assert.DoesNotContain(NPBinding.NotificationService.Scheduled, n => n.GetNotificationID() == notification);
        TestGame.Wait(1);
        Assert.NotNull(TestGame.Find(Card + "(Clone)/Unpack"));
        // After a wait the card offers Unpack and the truck holds no order.
        Assert.Null(TestGame.Find(Truck).GetComponent<DeliveryTruckButton>().GetOrder());
    }

    [Fact]
    public void AdOnTheCardFinishesTheDelivery()
    {
        EnterStore();
        OpenPlacement("Shoe Placement");
        // The second card (Hat_Stand) is sped up through an ad, which finishes the order and
        // leaves the diamonds at 70.
        TestGame.Tap(Card + "(Clone)#1/Purchase/Buy");
        TestGame.Tap(Card + "(Clone)#1/Delivery/SpeedUp");
        TestGame.Tap(Card + "(Clone)#1/SpeedUpPanel/Ad");
        TestGame.Wait(1);

        Assert.False(Player.Current.IsOrderPending(Item("Hat_Stand")));
        Assert.Equal(70, Player.Current.GetDiamonds());
    }

    [Fact]
    public void ThirdOrderWithOneTruckIsRefusedUntilASecondIsBought()
    {
        EnterStore();
        // 800 plus 1000 is 1800; the Sneaker Rack (300, delivered but not unpacked) and the Hat
        // Stand (400) are the two orders, leaving 1100, so the Marble Floor is a third and is
        // refused.
        Player.Current.AddCoins(1000, "test");
        BuyAndDeliverSneakerRack();
        TestGame.Tap(Card + "(Clone)#1/Purchase/Buy");
        OpenPlacement("FloorPlacement");
        TestGame.Tap(Card + "/Purchase/Buy");

        Assert.False(Player.Current.IsOrderPending(Item("Marble_Floor")));
        Assert.Equal(1800 - 700, Player.Current.GetCoins());
        Assert.Equal("All your trucks are busy. Wait or buy another truck.", TestGame.Label("TutorialDialog(Clone)/Panel/Text"));
        TestGame.Tap("TutorialDialog(Clone)/Panel/OkayButton");
        TestGame.Wait(1);

        // 70, less 10 for the rack's speed-up, plus 100 is 160; the second truck takes 100,
        // leaving 60, and the floor order then goes through.
        Player.Current.AddDiamonds(100, "test");
        TestGame.Tap(Truck + "(Clone)");
        TestGame.Tap("InGameUICanvas(Clone)/BuyDeliveryTruckPopup/BuyButton");
        Assert.Equal(2, Player.Current.GetPlayerData().DeliveryTruckCount);
        Assert.Equal(60, Player.Current.GetDiamonds());
        TestGame.Tap(Card + "/Purchase/Buy");
        Assert.True(Player.Current.IsOrderPending(Item("Marble_Floor")));
    }

    [Fact]
    public void UnpackPlacesTheItemWithItsEffectAndItStays()
    {
        EnterStore();
        // Read before, so the unpacked item's effect shows as a rise of 2.
        int customers = Level.LevelStats.CustomersToSpawn;
        BuyAndDeliverSneakerRack();
        TestGame.Tap(Card + "(Clone)/Unpack");
        TestGame.Wait(1);

        Assert.False(Player.Current.IsOrderPending(Item("BridaBex")));
        Assert.Equal(customers + 2, Level.LevelStats.CustomersToSpawn);
        Placement shelf = GameObject.Find("Shoe Placement").GetComponent<Placement>();
        // The rack goes into spot 1 of Shoe Placement.
        Assert.Equal("BridaBex(Clone)", shelf.PlacementSpots[1].StoreObject.name);

        TestGame.Tap(UI + "DoneEditShopButton");
        TestGame.Tap(UI + "BackButton");
        TestGame.WaitForScene("MapScene");
        // Leaving for the map and loading Victoria again checks that the placed item and the
        // customer rise persist.
        Game.Current.LoadScene("Victoria", false);
        // Level.Current is checked for null first, since the level may not exist yet while the
        // reload runs.
        TestGame.WaitUntil(() => Level.Current != null && Level.Current.GetGameState() == GameState.FreeWalk);
        shelf = GameObject.Find("Shoe Placement").GetComponent<Placement>();
        Assert.Equal("BridaBex(Clone)", shelf.PlacementSpots[1].StoreObject.name);
        Assert.Equal(customers + 2, Level.LevelStats.CustomersToSpawn);
    }

    [Fact]
    public void PackageDialogRevealsAndFinishesTheOrders()
    {
        EnterStore();
        foreach (string name in new[] { "BridaBex", "Hat_Stand" })
        {
            // Both items are bought directly and their delivery times cut by 3 hours, so the
            // package animation has two orders to reveal.
            Player.Current.AddPurchasedProduct(Item(name));
            Player.Current.ReduceDeliveryTime(Item(name), 3 * 3600000L);
        }
        Game.Current.LoadAnimationScene("Victoria", Resources.Load<LevelAnimation>("Animations/PackageAnimation"), false);
        TestGame.WaitUntil(() => TestGame.Find(Package) != null);
        TestGame.Wait(2);

        // The first tap on Box reveals Sneaker Rack and finishes its order; two more reveal Hat
        // Stand and leave no pending order, while the state stays Intro.
        TestGame.Tap(Package + "/Box");
        TestGame.Wait(1);
        Assert.Equal("Sneaker Rack!", TestGame.Label(Package + "/Title"));
        Assert.Single(Player.Current.GetPendingOrders());
        TestGame.Tap(Package + "/Box");
        TestGame.Wait(1);
        TestGame.Tap(Package + "/Box");
        TestGame.Wait(1);
        Assert.Equal("Hat Stand!", TestGame.Label(Package + "/Title"));
        Assert.Empty(Player.Current.GetPendingOrders());
        Assert.Equal(GameState.Intro, Level.Current.GetGameState());

        // A last tap ends the animation: free walk, dialog gone, hero shown.
        TestGame.Tap(Package + "/Box");
        TestGame.WaitUntil(() => Level.Current.GetGameState() == GameState.FreeWalk, 5);
        Assert.Null(TestGame.Find(Package));
        Assert.True(Hero.Current.gameObject.activeSelf);
    }
}
