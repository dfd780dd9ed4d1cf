/*
 * An upgrade effect that shifts the level's mood drop speed by MoodSpeedDifference while active
 * and applies the negated amount when deactivated.
 */
using UnityEngine;

public class MoodSpeedEffect : UpgradeEffect
{
	public float MoodSpeedDifference;

	public override void Activate()
	{
		Level.LevelStats.ChangeMoodDropSpeed(MoodSpeedDifference);
	}

	public override void DeActivate()
	{
		Level.LevelStats.ChangeMoodDropSpeed(MoodSpeedDifference * -1);
	}

	public override string GetEffectString()
	{
		// Shown as a negated percentage, so a difference of -0.25 displays as "25%".
		return (MoodSpeedDifference * -100.0f).ToString() + "%";
	}
}
