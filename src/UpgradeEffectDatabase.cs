/*
 * A list of upgrade effect assets, loaded lazily from Resources under "UpgradeDatabase" and cached
 * statically. An effect matches a product when the product name contains the effect's prefab name.
 * The global queries also require Global range.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class UpgradeEffectDatabase : ScriptableObject
{
	public List<UpgradeEffect> UpgradeEffects = new List<UpgradeEffect>();
	private static UpgradeEffectDatabase m_LoadedDatabase;

	public List<UpgradeEffect> GetUpgradeEffectsForProduct (string productName)
	{
		List<UpgradeEffect> upgradeEffects = new List<UpgradeEffect>();

		foreach (UpgradeEffect upgradeEffect in UpgradeEffects)
		{
			// This is a substring test, so a prefab named "Cake" matches both "Cake" and
			// "Cake(Clone)". Every effect needs a ProductPrefab assigned for this lookup.
			if (productName.Contains (upgradeEffect.ProductPrefab.name))
			{
				upgradeEffects.Add(upgradeEffect);
			}
		}

		return upgradeEffects;
	}

    public List<UpgradeEffect> GetGlobalUpgradeEffectsForProduct(string productName)
    {
        List<UpgradeEffect> upgradeEffects = new List<UpgradeEffect>();

        foreach (UpgradeEffect upgradeEffect in UpgradeEffects)
        {
            if (productName.Contains(upgradeEffect.ProductPrefab.name) && upgradeEffect.Range == UpgradeEffect.EffectRange.Global)
            {
                upgradeEffects.Add(upgradeEffect);
            }
        }

        return upgradeEffects;
    }

	/// <summary>
	/// Uses the same test as GetGlobalUpgradeEffectsForProduct but stops at the first match.
	/// </summary>
	public bool HasGlobalEffect (string name)
	{
		foreach (UpgradeEffect upgradeEffect in UpgradeEffects)
		{
			if (name.Contains (upgradeEffect.ProductPrefab.name) && upgradeEffect.Range == UpgradeEffect.EffectRange.Global)
			{
				return true;
			}
		}

		return false;
	}

    public static UpgradeEffectDatabase GetDatabase()
    {
        if (m_LoadedDatabase)
        {
            return m_LoadedDatabase;
        }
        else
        {
            // The resource name differs from the class name.
            m_LoadedDatabase = Resources.Load<UpgradeEffectDatabase>("UpgradeDatabase");
            return m_LoadedDatabase;
        }
    }
}
