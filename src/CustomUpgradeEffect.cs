/*
 * An upgrade effect with no gameplay action that only displays its configured Text.
 */
using UnityEngine;

public class CustomUpgradeEffect : UpgradeEffect
{
	public string Text;
	public Sprite Icon;

	public override string GetEffectString()
	{
		return Text;
	}
}
