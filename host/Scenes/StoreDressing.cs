// Part of the store scene "Victoria": the scene dressing.
using UnityEngine;

public static class StoreDressing
{
    public static void Build()
    {
    }
}
