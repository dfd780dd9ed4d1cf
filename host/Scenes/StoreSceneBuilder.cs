// The store scene "Victoria", built in C# as the Unity scene holds it: the Level with its cameras and
// positions, the hero, the customers' stations, and what the later parts add (stations, placements, dressing).
using UnityEngine;

public static class StoreSceneBuilder
{
    public static void Build()
    {
        new GameObject("Main Camera", typeof(Camera), typeof(AudioListener), typeof(AudioSource));
        StoreStations.Build();
        StorePlacements.Build();
        StoreDressing.Build();
    }
}
