/*
 * An upgrade effect that changes the current hero's walk speed by WalkSpeedDifference and applies
 * the negated amount on deactivation. It does nothing when no hero exists.
 */
using UnityEngine;

public class WalkSpeedEffect : UpgradeEffect
{
	public float WalkSpeedDifference;

	public override void Activate()
	{
		if(Hero.Current)
		{
			Hero.Current.ChangeWalkSpeed(WalkSpeedDifference);
		}
	}

	public override void DeActivate()
	{
		if(Hero.Current)
		{
			Hero.Current.ChangeWalkSpeed(WalkSpeedDifference * -1);
		}
	}

	public override string GetEffectString()
	{
		// A difference of 0.25 displays as "25%".
		return (WalkSpeedDifference * 100.0f).ToString() + "%";
	}
}
