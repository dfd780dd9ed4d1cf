/*
 * Describes a placeable product: its icons, its delivery time and price scaled by GameValues
 * multipliers, loading from Resources, placing it on a spot and switching upgrade effects when a
 * spot's item changes.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("PellaNo/Products/Placement Item")]
public class PlacementItem : MonoBehaviour
{
	public Sprite StoreProductIcon;
	public int DeliveryTimeHours;
	public string Title = string.Empty;
    public int Difficulty = 1;
	public int PurchasePrice = 100;
    public int PlayerLevelRequired = 1;
    public Vector2 PriceTagOffset= new Vector2(50,50);
    public void Awake()
    {
    }
	
	public virtual Sprite GetStoreProductIcon()
	{
		if(StoreProductIcon)
		{
			return StoreProductIcon;
		}

		return GetItemIcon();
	}

	public virtual Sprite GetItemIcon()
	{
		SpriteRenderer spriteRenderer = GetComponent<SpriteRenderer>();
		if(!spriteRenderer)
		{
			// Checks its own SpriteRenderer first, then its children; with neither, it falls back
			// to StoreProductIcon, which may be null.
			spriteRenderer = GetComponentInChildren<SpriteRenderer>();
		}
		if(spriteRenderer)
		{
			return spriteRenderer.sprite;
		}

		return StoreProductIcon;
	}

	public int GetDeliveryTimeHours()
	{
		// E.g. 10 hours with a multiplier of 1.5 gives 15.
		return Mathf.RoundToInt(DeliveryTimeHours * GameValues.ProductDeliveryTimeMultiplier);
	}

	public long GetDeliveryTimeMS()
	{
		// E.g. 2 hours gives 2 × 3,600,000 = 7,200,000 ms.
		return GetDeliveryTimeHours() * 60 * 60 * 1000;
	}

	public static PlacementItem LoadFromDatabase(string productName)
	{
		// Looks under a Resources "ProductDatabase" folder; Resources.Load returns null when
		// nothing matches.
		return Resources.Load<PlacementItem>("ProductDatabase/"+productName);
	}

	/// <summary>
	/// E.g. 250 at multiplier 1.0 gives 2.5, which Mathf.RoundToInt rounds to the even 2, so the
	/// price is 200; 350 gives 3.5, rounded to 4, so 400.
	/// </summary>
	public int GetPrice()
	{
		// Will round to hundreds
		return Mathf.RoundToInt(PurchasePrice*GameValues.ProductPriceMultiplier*.01f) * 100;
	}
	
	public virtual void SetProduct(Placement placement, PlacementSpot spot)
	{
		// spot.Item is set before cloning, so it refers to this item and not to the spawned copy.
		spot.Item = this;
		if(spot.StoreObject)
		{
			Destroy(spot.StoreObject);
		}

		// The spot's Location is in the placement's local space; the copy is parented to the
		// placement's parent.
		spot.StoreObject = Instantiate(spot.Item.gameObject, placement.transform.TransformPoint(spot.Location), spot.Item.transform.rotation, placement.transform.parent);
	}

    public void SetEffects(PlacementSpot spot)
    {
        if(spot.Item)
        {
            // spot.Item is treated as the outgoing item: its name is dropped from the global
            // effects and its effects are deactivated before this item's effects are applied.
            if (Player.Current.GetPlayerData().GlobalUpgradeEffects.Contains(spot.Item.name))
            {
                Player.Current.GetPlayerData().GlobalUpgradeEffects.Remove(spot.Item.gameObject.name);
            }

            List<UpgradeEffect> removeProducts = UpgradeEffectDatabase.GetDatabase().GetUpgradeEffectsForProduct(spot.Item.name);
            foreach (UpgradeEffect effect in removeProducts)
            {
                effect.DeActivate();
            }
        }        

        // A name is added to the global list only once, and only if it has global effects.
        List<UpgradeEffect> global = UpgradeEffectDatabase.GetDatabase().GetGlobalUpgradeEffectsForProduct(this.name);
        if (global.Count > 0 && !Player.Current.GetPlayerData().GlobalUpgradeEffects.Contains(this.name))
        {
            Player.Current.GetPlayerData().GlobalUpgradeEffects.Add(this.name);
        }

        List<UpgradeEffect> moveProducts = UpgradeEffectDatabase.GetDatabase().GetUpgradeEffectsForProduct(this.name);
        foreach (UpgradeEffect effect in moveProducts)
        {
            effect.Activate();
        }
    } 
}
