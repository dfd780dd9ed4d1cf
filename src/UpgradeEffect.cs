/*
 * The base upgrade effect asset, tied to a product prefab and given a Global or Level range.
 * Unless overridden, Activate and DeActivate do nothing and GetEffectString returns an empty
 * string.
 */
using UnityEngine;
using System;

public class UpgradeEffect : ScriptableObject
{
    public GameObject ProductPrefab;
	public EffectRange Range = EffectRange.Level;

	public virtual void Activate()
	{

	}

	public virtual void DeActivate()
	{

	}

	public virtual string GetEffectString()
	{
		return string.Empty;
	}

	public enum EffectRange
	{
		Global,
		Level
	}
}
