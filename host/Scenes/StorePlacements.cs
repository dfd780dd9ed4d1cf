// Part of the store scene "Victoria": the placements that shop editing fills, with their spots, default items and
// the items for sale (from Resources/ProductDatabase), and the floor whose texture a PlacementTexture changes.
using System.Collections.Generic;
using UnityEngine;
using static ScenePart;

public static class StorePlacements
{
    public static void Build(StoreScene store)
    {
        var placements = new GameObject("Placements");

        // The shoe shelves, named as the first shop edit's tutorials look for them; the free default item has a card too.
        Placement shelf = Add(placements, "Shoe Placement", "Shelves", new Vector3(-2, 0, 2), "BridaBex", "Hat_Stand", "Victoria_Sneakers_Laces");
        shelf.PlacementSpots = new[] { Spot(new Vector3(0, 0, 0), "Victoria_Sneakers_Laces", null), Spot(new Vector3(1.5f, 0, 0), null, null) };

        GameObject floor = Part("Floor", placements.transform, Vector3.zero, typeof(Renderer));
        floor.GetComponent<Renderer>().material = new Material { name = "Floor" };
        Placement floorPlacement = Add(placements, "FloorPlacement", "Floor", new Vector3(0, 0, 0), "Marble_Floor");
        floorPlacement.PlacementSpots = new[] { Spot(Vector3.zero, "Basic_Floor", floor) };

        Placement wall = Add(placements, "WallPlacement", "Wall", new Vector3(2, 2, 4), "Neon_Sign");
        wall.PlacementSpots = new[] { Spot(Vector3.zero, null, null) };
    }

    static Placement Add(GameObject parent, string name, string title, Vector3 position, params string[] forSale)
    {
        Placement placement = Part(name, parent.transform, position, typeof(Placement)).GetComponent<Placement>();
        placement.PlacementName = title;
        placement.PurchasableItems = new List<PlacementItem>();
        foreach (string item in forSale)
            placement.PurchasableItems.Add(PlacementItem.LoadFromDatabase(item));
        placement.EditButtonIcon = placement.PurchasableItems[0].GetStoreProductIcon();
        return placement;
    }

    static PlacementSpot Spot(Vector3 location, string item, GameObject connected)
    {
        return new PlacementSpot { Location = location, Item = item != null ? PlacementItem.LoadFromDatabase(item) : null, ConnectedObject = connected };
    }
}
