/*
 * Work object that always accepts a character and, when work starts, shows the rewardedVideo ad
 * placement.
 */
using UnityEngine;
using UnityEngine.Advertisements;

public class tvAd : WorkObject
{
	public tvAd()
	{
	}

	public override bool HasWorkFor(Character character)
	{
		return true;
	}

	public override bool OnWorkStart(WorkTask task)
	{
		Advertisement.Show("rewardedVideo");

		return true;
	}
}
