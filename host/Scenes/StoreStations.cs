// Part of the store scene "Victoria": one product station of each kind (timed, compound recipe, gestures, search bin,
// spinning rack), the fitting room, stock with its restockers, the mice, the pets and the TV, with the inspector
// fields their scripts read. The product stations stand on the spots of one placement, which the counter and the
// fitting room take their customers' orders from.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using static ScenePart;

public static class StoreStations
{
    public static void Build(StoreScene store)
    {
        // The screen canvas that holds the scrollbars the drag gestures slide.
        Transform canvas = new GameObject("StationCanvas", typeof(RectTransform), typeof(Canvas)).transform;

        var stations = new[] { SteamPress(), TailorTable(), ShoeShine(canvas), SaleBin(canvas), DressRack() };
        var placement = Part("Station Placement", null, new Vector3(0, 0, 5)).AddComponent<Placement>();
        placement.PlacementName = "Stations";
        placement.EditButtonIcon = Icon("edit_stations");
        placement.PurchasableItems = new List<PlacementItem> { PlacementItem.LoadFromDatabase("Perfume_Counter") };   // a station for any spot
        placement.PlacementSpots = Array.ConvertAll(stations, s => new PlacementSpot { Location = s.transform.position - placement.transform.position, StoreObject = s });
        store.OrderPlacements.Add(placement);

        // Customers go to the counter or to the fitting room; the first one always to the counter.
        FittingRoomStation room = FittingRoom(store.Counter, placement);
        store.Spawn.NextStations.Add(room);
        store.Spawn.RandomNextStation = true;

        Restockers(canvas);
        for (int i = 0; i < 4; i++)
            Mouse("Mouse" + (i + 1), new[] { new Vector3(-4, 0, -2), new Vector3(4, 0, -2), new Vector3(-5, 0, 3), new Vector3(5, 0, 1) }[i]);
        Pet<PetAnimal>("Dog", new Vector3(-2, 0, -2), new Vector3(2, 0, 1));
        Pet<PetAnimalCat>("Cat", new Vector3(3, 0, -2), new Vector3(1.5f, 0, 1));

        GameObject tv = Part("TV", null, new Vector3(-1, 2, 6), typeof(BoxCollider), typeof(tvAd));
        tv.GetComponent<BoxCollider>().size = new Vector3(1.6f, 1, 0.2f);
        Work(tv.GetComponent<tvAd>(), new Vector3(0, -2, -1.5f), 0);
    }

    // A timed product: the first work starts the clock, the second collects the shirt if the clock is in its window.
    static GameObject SteamPress()
    {
        GameObject go = Station("SteamPress", new Vector3(-5.5f, 0, 5), new Vector3(1, 1, 1));
        Button(go, "shirt", false, 0);
        var timed = go.AddComponent<TimedProduct>();
        timed.OutputProduct = Product("ironed_shirt", 15);
        timed.TimerPrefab = Resources.Load<GameObject>("UI/ClockTimer");
        timed.TimerOffset = new Vector3(0, 1.5f, 0);
        timed.PreTime = 3;
        timed.AvailableTime = 4;
        timed.PastTime = 3;
        Work(timed, new Vector3(0, 0, -1.2f), 1);
        return go;
    }

    // A compound recipe: shirt then trousers make an outfit; trousers first match nothing.
    static GameObject TailorTable()
    {
        GameObject go = Part("TailorTable", null, new Vector3(-3.5f, 0, 5), typeof(CompoundGroup));
        ComponentButton shirt = Button(Part("Shirt", go.transform, new Vector3(-0.4f, 1, 0), typeof(BoxCollider)), "shirt_part", false, 0);
        ComponentButton trousers = Button(Part("Trousers", go.transform, new Vector3(0.4f, 1, 0), typeof(BoxCollider)), "trousers_part", false, 0);
        var group = go.GetComponent<CompoundGroup>();
        Product outfit = Product("outfit", 30);
        group.ComponentButtons = new[] { shirt, trousers };
        group.PossibleProducts = new[]
        {
            new CompoundProduct { Name = "Shirt", ProductIcon = shirt.ComponentIcon, ComponentButtons = new List<ComponentButton> { shirt } },
            new CompoundProduct { Name = "Outfit", ProductIcon = outfit.Icon, ComponentButtons = new List<ComponentButton> { shirt, trousers }, IsFinalProduct = true, Product = outfit },
        };
        group.BalloonOffset = new Vector3(0, 2, 0);
        Work(group, new Vector3(0, 0, -1.2f), 1);
        return go;
    }

    // A gesture product: ring the bell (tap it or its button), slide the lace (drag on its scrollbar) and rub the shoe (polish,
    // its indicator filling up).
    static GameObject ShoeShine(Transform canvas)
    {
        GameObject go = Station("ShoeShine", new Vector3(-1, 0, 5.5f), new Vector3(1.6f, 0.8f, 1));
        Button(go, "shoes", false, 0);
        var product = go.AddComponent<GestureProduct>();
        product.ProductOutput = Product("shiny_shoes", 20);
        product.CameraPosition = CameraPoint(go.transform);
        Work(product, new Vector3(0, 0, -1.2f), 0.5f);

        var bell = Gesture<TapGesture>(Part("Bell", go.transform, new Vector3(-0.6f, 1, 0), typeof(BoxCollider)));
        bell.GetComponent<BoxCollider>().size = new Vector3(0.3f, 0.3f, 0.3f);
        bell.ButtonPrefab = Resources.Load<GameObject>("UI/TapButton");
        bell.ButtonDelay = 1;
        var lace = Gesture<DragGesture>(Part("Lace", go.transform, new Vector3(0, 0.9f, 0)));
        lace.Scrollbar = Slider(canvas, "LaceSlider", out lace.FillImage);
        lace.AttachedTransform = lace.transform;
        lace.AttachedTranslation = new Vector3(0.3f, 0, 0);
        var shoe = Gesture<PolishGesture>(Part("Shoe", go.transform, new Vector3(0.5f, 1, -0.2f), typeof(BoxCollider), typeof(Renderer)));
        shoe.GetComponent<BoxCollider>().size = new Vector3(0.6f, 0.5f, 0.6f);
        shoe.GetComponent<Renderer>().material = new Material { name = "shoe_dirt" };
        shoe.DirtyMaterialObject = shoe.gameObject;
        shoe.PolishAmount = 4;
        shoe.IndicatorPrefab = Resources.Load<GameObject>("UI/PolishIndicator");
        shoe.IndicatorText = "Rub!";
        product.Gestures = new Gesture[] { bell, lace, shoe };
        return go;
    }

    // A search bin: the scarf hides under clutter that can be dragged aside; the exit button on screen leaves the zoom.
    static GameObject SaleBin(Transform canvas)
    {
        GameObject go = Station("SaleBin", new Vector3(1.5f, 0, 5.5f), new Vector3(1.4f, 0.8f, 1.4f));
        var bin = go.AddComponent<SearchBinStation>();
        bin.CameraPosition = CameraPoint(go.transform);
        bin.ExitButton = Part("BinExitButton", canvas, Vector3.zero, typeof(RectTransform), typeof(Image));
        ((RectTransform)bin.ExitButton.transform).anchoredPosition = new Vector2(800, 400);
        bin.ItemBoundsCenter = new Vector3(0, 0.7f, 0);
        bin.ItemBoundsSize = new Vector3(1, 0.1f, 1);
        bin.RandomItemPrefabs = new[] { Part("Clutter", go.transform, Vector3.zero, typeof(SpriteRenderer)) };
        bin.RandomItemCount = 4;
        bin.ProductLocations = new List<Transform>();
        foreach (Vector3 spot in new[] { new Vector3(-0.3f, 0.6f, -0.3f), new Vector3(0.3f, 0.6f, 0), new Vector3(0, 0.6f, 0.3f) })
            bin.ProductLocations.Add(Part("ProductLocation", go.transform, spot).transform);
        ComponentButton scarf = Button(Part("Scarf", go.transform, Vector3.zero, typeof(BoxCollider), typeof(SpriteRenderer)), "scarf", true, 1);
        bin.OutputProducts = new[] { new ComponentProduct { ComponmentButton = scarf, OutputProduct = Product("scarf", 12) } };
        Work(bin, new Vector3(0, 0, -1.2f), 0.5f);
        return go;
    }

    // A spinning rack: the first tap zooms in, a drag spins the top, a tap on a dress takes it (and leaves the zoom).
    static GameObject DressRack()
    {
        GameObject go = Station("DressRack", new Vector3(4, 0, 5), new Vector3(1.2f, 2, 1.2f));
        var rack = go.AddComponent<SpinningClothRack>();
        rack.Top = Part("Top", go.transform, new Vector3(0, 1.8f, 0));
        rack.ZoomInToSpin = true;
        rack.SpinSpeed = 360;
        rack.CameraPosition = CameraPoint(go.transform);
        rack.Products = new List<ComponentProduct>();
        foreach (string dress in new[] { "RedDress", "BlueDress" })
        {
            GameObject hanger = Part(dress, rack.Top.transform, new Vector3(dress == "RedDress" ? 0.5f : -0.5f, -0.6f, 0), typeof(BoxCollider), typeof(SpriteRenderer));
            rack.Products.Add(new ComponentProduct { ComponmentButton = Button(hanger, dress.ToLowerInvariant(), true, 2), OutputProduct = Product(dress.ToLowerInvariant(), 25) });
        }
        Work(rack, new Vector3(0, 0, -1.2f), 0.5f);
        return go;
    }

    // The fitting room: a customer orders, tries the clothes on behind the curtain and leaves it dirty; the hero
    // cleans it by rubbing away the dirt that shows.
    static FittingRoomStation FittingRoom(Station next, Placement products)
    {
        GameObject go = Station("FittingRoom", new Vector3(-6.5f, 0, 1.5f), new Vector3(1.5f, 2.2f, 1.5f));
        go.AddComponent<Animator>();
        var room = go.AddComponent<FittingRoomStation>();
        room.EntrancePosition = Point("Entrance", go.transform, new Vector3(0, 0, -1.3f), Vector3.zero);
        room.EntranceAcceptRange = 0.5f;
        room.NextStations = new List<Station> { next };
        room.ProductPlaces = new[] { products };
        room.FittingPosition = Point("Inside", go.transform, new Vector3(0, 0, 0.2f), new Vector3(0, 180, 0));
        room.FittingTime = 3;
        room.DirtyObjects = new List<Gesture>();
        foreach (string dirt in new[] { "DirtyMirror", "DirtyFloor" })
        {
            var polish = Gesture<PolishGesture>(Part(dirt, go.transform, dirt == "DirtyMirror" ? new Vector3(-0.3f, 1.2f, 0.6f) : new Vector3(0.3f, 0.1f, 0), typeof(BoxCollider)));
            polish.GetComponent<BoxCollider>().size = new Vector3(0.7f, 0.7f, 0.1f);
            polish.PolishAmount = 3;
            room.DirtyObjects.Add(polish);
        }
        room.DirtyObjectsPerClean = 1;
        room.DirtyCameraPosition = CameraPoint(go.transform);
        room.DirtyStateNotifyPrefab = Resources.Load<GameObject>("UI/DirtyNotifier");
        room.DirtyStateOffset = new Vector3(0, 2.5f, 0);
        Work(room, new Vector3(1, 0, -1.2f), 0);
        return room;
    }

    // At the side location: a box that restocks one product (the scarf, group 1) and a sewing machine that sews the
    // dresses (group 2) from blueprints; each is bound to its stock when the shift starts.
    static void Restockers(Transform canvas)
    {
        GameObject box = Station("ScarfBox", new Vector3(6.5f, 0, 4), new Vector3(1, 1, 1));
        var single = box.AddComponent<SingleRestocker>();
        single.RestockGroup = 1;
        single.RestockIcon = Part("RestockIcon", box.transform, new Vector3(0, 1.3f, 0), typeof(SpriteRenderer)).GetComponent<SpriteRenderer>();
        Work(single, new Vector3(0, 0, -1.2f), 1);

        GameObject go = Part("SewingMachine", null, new Vector3(9, 0, 4), typeof(AudioSource));
        var machine = go.AddComponent<SewingMachine>();
        machine.RestockGroup = 2;
        machine.BlueprintPapers = new List<GameObject>();
        for (int i = 0; i < 2; i++)
            machine.BlueprintPapers.Add(Part("Blueprint" + (i + 1), go.transform, new Vector3(i == 0 ? -0.5f : 0.5f, 1.3f, -0.5f), typeof(BoxCollider), typeof(SpriteRenderer)));
        machine.SewingDress = Part("SewingDress", go.transform, new Vector3(0, 1, 0), typeof(SpriteRenderer)).GetComponent<SpriteRenderer>();
        machine.CameraPosition = CameraPoint(go.transform);
        var seam = Gesture<DragGesture>(Part("Seam", go.transform, Vector3.zero));
        seam.Scrollbar = Slider(canvas, "SewingSlider", out seam.FillImage);
        seam.AttachedTransform = machine.SewingDress.transform;
        seam.AttachedTranslation = new Vector3(0, 0, 0.4f);
        machine.SewingGesture = seam;
        Work(machine, new Vector3(0, 0, -1.2f), 0);
    }

    // A mouse hiding in a corner; the Level keeps one of them, a mouse infestation wakes more.
    static void Mouse(string name, Vector3 position)
    {
        GameObject go = Part(name, null, position, typeof(BoxCollider), typeof(AudioSource), typeof(Mouse));
        go.GetComponent<BoxCollider>().size = new Vector3(0.6f, 0.6f, 0.6f);
        var mouse = go.GetComponent<Mouse>();
        mouse.MouseImage = Part("MouseImage", go.transform, Vector3.zero, typeof(SpriteRenderer)).GetComponent<SpriteRenderer>();
        mouse.MouseImage.sprite = Icon("mouse");
        mouse.MouseFoundSound = new AudioClip { name = "mouse_found" };
        mouse.MinimumShowTime = 8;
        mouse.MaximumShowTime = 20;
        mouse.ShowTime = 6;
    }

    static void Pet<T>(string name, Vector3 center, Vector3 size) where T : PetAnimal
    {
        GameObject go = Part(name, null, center, typeof(NavMeshAgent), typeof(Animator), typeof(BoxCollider));
        go.GetComponent<NavMeshAgent>().speed = 1.5f;
        var pet = go.AddComponent<T>();
        pet.WalkableCenter = center;
        pet.WalkableSize = size;
        pet.LoveParticles = Part("LoveParticles", go.transform, new Vector3(0, 1, 0), typeof(ParticleSystem)).GetComponent<ParticleSystem>();
        Work(pet, new Vector3(0, 0, -0.8f), 2);
    }

    // ---- parts ----

    static GameObject Station(string name, Vector3 position, Vector3 size)
    {
        GameObject go = Part(name, null, position, typeof(BoxCollider));
        var box = go.GetComponent<BoxCollider>();
        box.center = new Vector3(0, size.y * 0.5f, 0);
        box.size = size;
        return go;
    }

    // Where the camera zooms to for a minigame: above and in front, looking down at it.
    static Transform CameraPoint(Transform station)
    {
        return Point("CameraPosition", station, new Vector3(0, 2.5f, -2.5f), new Vector3(40, 0, 0));
    }

    static void Work(WorkObject work, Vector3 position, float duration)
    {
        work.WorkPosition = position;
        work.WorkDuration = duration;
        work.WorkTutorialTag = "";
    }

    static ComponentButton Button(GameObject go, string icon, bool stock, int restockGroup)
    {
        var button = go.AddComponent<ComponentButton>();
        button.ComponentIcon = Icon(icon);
        button.UseStock = stock;
        button.StartStock = 1;
        button.MaxStock = 3;
        button.RestockGroup = restockGroup;
        button.StockIndicatorOffset = new Vector3(0, 1.5f, 0);
        button.VisibleStockObjects = new GameObject[0];
        return button;
    }

    static T Gesture<T>(GameObject go) where T : Gesture
    {
        var gesture = go.AddComponent<T>();
        gesture.HideObjectsWhenDone = new GameObject[0];
        gesture.ShowObjectsWhenDone = new GameObject[0];
        return gesture;
    }

    static Scrollbar Slider(Transform canvas, string name, out Image fill)
    {
        var bar = Part(name, canvas, Vector3.zero, typeof(RectTransform), typeof(Image), typeof(Scrollbar)).GetComponent<Scrollbar>();
        var rect = (RectTransform)bar.transform;
        rect.sizeDelta = new Vector2(400, 60);
        rect.anchoredPosition = new Vector2(0, -350);
        fill = Part("Fill", bar.transform, Vector3.zero, typeof(RectTransform), typeof(Image)).GetComponent<Image>();
        return bar;
    }

    static Product Product(string name, int value)
    {
        return new Product { Icon = Icon(name), Value = value, QuestKeyWords = new List<string> { name }, ThrowSound = new AudioClip { name = "throw" }, ThrowLandSound = new AudioClip { name = "land" } };
    }

    static Sprite Icon(string name)
    {
        return new Sprite { name = name };
    }
}
