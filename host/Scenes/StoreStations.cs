// Part of the store scene "Victoria": the product stations, stock, mouse, pets and the TV.
using UnityEngine;

public static class StoreStations
{
    public static void Build()
    {
    }
}
