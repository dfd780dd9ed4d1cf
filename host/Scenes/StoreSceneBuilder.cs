// The store scene "Victoria", built in C# as the Unity scene holds it: the Level with its cameras and
// positions, the hero, the customers' stations, and what the later parts add (stations, placements, dressing).
// The same store with no shift (Level.IsGameplayScene off) is the story location "VictoriaStory".
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using static ScenePart;

/// <summary>What the parts of the store scene share while it is built.</summary>
public class StoreScene
{
    public Level Level;
    public Hero Hero;
    public SpawnStation Spawn;
    public OrderQueueStation Counter;
    public CashRegister Register;
    /// <summary>The placements whose products customers order at the counter; a part adds its own.</summary>
    public List<Placement> OrderPlacements = new List<Placement>();
}

public static class StoreSceneBuilder
{
    public static void Build(bool gameplayScene)
    {
        var store = new StoreScene();

        // The Level sits on the main camera (it moves its own transform to the camera positions); created first,
        // so that Camera.main is this one.
        var camera = new GameObject("Main Camera", typeof(Camera), typeof(AudioListener), typeof(AudioSource));
        var particleCamera = new GameObject("UIParticleCamera", typeof(Camera));
        Level level = store.Level = camera.AddComponent<Level>();
        level.LevelName = "Victoria";
        level.IsGameplayScene = gameplayScene;
        level.LevelTutorial = gameplayScene ? "first_level" : "";   // the store's tutorial speaks of the shift
        level.MainCamera = camera.GetComponent<Camera>();
        level.UiParticleCamera = particleCamera.GetComponent<Camera>();
        level.MainCameraPosition = Point("MainCameraPosition", null, new Vector3(0, 8, -9), new Vector3(40, 0, 0));
        level.SideLocationCameraPosition = Point("SideCameraPosition", null, new Vector3(6, 8, -9), new Vector3(40, -20, 0));
        level.LevelEvents = System.Array.ConvertAll(new[] { "BlueMondayEvent", "HangoverEvent", "LateForWorkEvent", "MouseInfestationEvent", "SuperSaleEvent" },
            name => Resources.Load<LevelEvent>("Events/" + name));
        level.Customers = new List<Customer>();
        level.LevelStartSound = Art<AudioClip>("level_start");
        level.LevelEndSound = Art<AudioClip>("level_end");

        store.Hero = Part("Hero", null, new Vector3(0, 0, 1.5f), typeof(NavMeshAgent), typeof(Animator), typeof(Hero)).GetComponent<Hero>();

        // Customers: the door they come in by, the counter with two queue lines, the register, the door out.
        var exit = Part("Exit", null, new Vector3(6, 0, -4)).AddComponent<Station>();
        exit.EntranceAcceptRange = 0.5f;
        exit.MaxOccupants = 10;
        exit.Mandetory = true;   // an angry customer (mood 0) still walks out
        exit.NextStations = new List<Station>();
        exit.ProductPlaces = new Placement[0];

        store.Counter = Part("Counter", null, new Vector3(0, 0, 2)).AddComponent<OrderQueueStation>();
        store.Counter.EntranceAcceptRange = 1f;
        store.Counter.NextStations = new List<Station> { exit };
        store.Counter.QueueLines = new[] { Line(store.Counter.transform, "LineLeft", -1), Line(store.Counter.transform, "LineRight", 1) };

        store.Spawn = Part("Entrance", null, new Vector3(-6, 0, -4)).AddComponent<SpawnStation>();
        store.Spawn.MaxOccupants = 10;
        store.Spawn.SpawnDelay = 4;
        store.Spawn.FirstSpawnDelay = 2;
        store.Spawn.NextStations = new List<Station> { store.Counter };
        store.Spawn.ProductPlaces = new Placement[0];
        store.Spawn.CustomerPrefabs = new[] { Resources.Load<GameObject>("Characters/Customer") };

        store.Register = Part("CashRegister", null, new Vector3(2.5f, 0, 2.5f), typeof(BoxCollider), typeof(CashRegister)).GetComponent<CashRegister>();
        store.Register.WorkPosition = new Vector3(0, 0, 1);
        store.Register.QueueStations = new List<QueueStation> { store.Counter };
        store.Register.ComboVoices = new[] { Art<AudioClip>("combo_cool"), Art<AudioClip>("combo_stunning") };
        store.Register.PerCustomerSound = Art<AudioClip>("cash");

        // The simplest product station, a perfume counter, placed as the game places products: a placement spot
        // whose default item is the station's prefab.
        var counterPlacement = Part("PerfumePlacement", null, new Vector3(-3, 0, 3)).AddComponent<Placement>();
        counterPlacement.PlacementName = "Perfume";
        PlacementItem perfume = Resources.Load<PlacementItem>("ProductDatabase/Perfume_Counter");
        counterPlacement.PlacementSpots = new[] { new PlacementSpot { Item = perfume } };
        counterPlacement.PurchasableItems = new List<PlacementItem> { perfume };
        counterPlacement.EditButtonIcon = Art<Sprite>("edit_perfume");
        store.OrderPlacements.Add(counterPlacement);

        StoreStations.Build(store);
        StorePlacements.Build(store);
        StoreDressing.Build(store);

        store.Counter.ProductPlaces = store.OrderPlacements.ToArray();
    }

    // A queue line in front of the counter: the front point first, the hero serves from behind the counter.
    static QueueLine Line(Transform counter, string name, float x)
    {
        var line = Part(name, counter, Vector3.zero).AddComponent<QueueLine>();
        line.QueuePointTransforms = new[] { Point("Front", line.transform, new Vector3(x, 0, -1), Vector3.zero), Point("Second", line.transform, new Vector3(x, 0, -2.2f), Vector3.zero), Point("Third", line.transform, new Vector3(x, 0, -3.4f), Vector3.zero) };
        line.QueueWorkPosition = Point("WorkPosition", line.transform, new Vector3(x, 0, 0.5f), Vector3.zero);
        return line;
    }

    static T Art<T>(string name) where T : Object, new()
    {
        return new T { name = name };
    }
}
