/*
 * Manages a set of placement spots that each hold one purchasable item, restoring the choices from
 * a per-scene configuration. InitializeProductPlacement matches saved names to PurchasableItems by
 * object name. It pads the saved list so each spot has an entry, and places a spot's default item
 * when no store object is set. SetProduct applies an item to a spot and, when asked, records its
 * name at the spot's index. Gizmos mark the placement and its spot locations in the editor.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System.Collections.Generic;
using System.Linq;

[AddComponentMenu("PellaNo/Products/Placement")]
public class Placement : MonoBehaviour
{
    public string PlacementName;
    public PlacementSpot[] PlacementSpots;
    public List<PlacementItem> PurchasableItems;
    public Sprite EditButtonIcon;
    
    PlacementConfiguration m_PlacementConfiguration;
    PlacementItem[] m_Items;

    public void InitializeProductPlacement(ScenePlacementConfiguration storeConfig)
    {
        m_PlacementConfiguration = storeConfig.GetPlacementConfiguration(this);

        for (int i = 0; i < PlacementSpots.Length; i++)
        {
            // Example: 3 spots and 1 saved name. Spot 0 uses the saved name, and spots 1 and 2 get
            // empty entries appended so later saves by index stay in range.
            if (i < m_PlacementConfiguration.ProductNames.Count)
            {
                // An empty name means nothing is saved for this spot; a name with no matching item
                // is skipped.
                if (m_PlacementConfiguration.ProductNames[i] != "")
                {
                    foreach (var purchItem in PurchasableItems)
                    {
                        if (purchItem.name == m_PlacementConfiguration.ProductNames[i])
                        {
                            SetProduct(purchItem, PlacementSpots[i], false);
                            break;
                        }
                    }
                }
            }
            else
            {
                m_PlacementConfiguration.ProductNames.Add("");
            }

            // If the spot still has no store object after any saved name was applied, its default
            // Item is placed without being saved.
            if (PlacementSpots[i].StoreObject == null && PlacementSpots[i].Item != null)
            {
                SetProduct(PlacementSpots[i].Item, PlacementSpots[i], false);
            }
        }
    }

    public void SetProduct(PlacementItem product, PlacementSpot spot, bool save)
    {
        product.SetEffects(spot); 
        product.SetProduct(this, spot);

        if(save)
        {
            // Stores the item's object name, the same key used to match items when the
            // configuration is loaded.
            m_PlacementConfiguration.ProductNames[GetSpotIndex(spot)] = product.name;
        }
    }

    public int GetSpotIndex(PlacementSpot spot)
    {
        for(int i = 0; i < PlacementSpots.Length; i++)
        {
            if(PlacementSpots[i] == spot)
            {
                return i;
            }
        }

        // Returns 0 for a spot that is not in the array.
        return 0;
    }

    public bool HasUnpackedItems()
    {
        // True as soon as any item has a pending order whose delivery time has passed, compared in
        // Unix time.
        var time = Game.Current.GetUnixTime();
        foreach (PlacementItem item in PurchasableItems)
        {
            var pendingOrder = Player.Current.GetPendingOrder(item);
            if(pendingOrder != null && pendingOrder.DeliveryTime <= time)
            {
                return true;
            }
        }
        return false;
    }

    public void OnDrawGizmos()
    {
        Gizmos.DrawIcon(transform.position, "PlacementIcon");
    }

    public void OnDrawGizmosSelected()
    {
        foreach (var placement in PlacementSpots)
        {
            Gizmos.DrawIcon(transform.TransformPoint(placement.Location), "PlacementSpotIcon");
        }
    }
}

[System.Serializable]
public class PlacementSpot
{
    public Vector3 Location;
    public PlacementItem Item;
    public GameObject ConnectedObject;

    [HideInInspector]
    public GameObject StoreObject;
}
