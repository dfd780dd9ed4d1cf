/*
 * An upgrade effect with no gameplay action whose display string is its Value.
 */
using UnityEngine;

public class ValueEffect : UpgradeEffect
{
	public float Value;
	
	public override string GetEffectString()
	{
		return Value.ToString();
	}
}
