// Part of the store scene "Victoria": the placements that shop editing fills.
using UnityEngine;

public static class StorePlacements
{
    public static void Build()
    {
    }
}
