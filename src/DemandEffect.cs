/*
 * An upgrade effect that raises the level's customers-to-spawn count by Demand while active and
 * subtracts the same amount when deactivated.
 */
using UnityEngine;

public class DemandEffect : UpgradeEffect
{
	public int Demand;
	
	public override void Activate()
	{
		Level.LevelStats.CustomersToSpawn += Demand;
	}
	
	public override void DeActivate()
	{
		Level.LevelStats.CustomersToSpawn -= Demand;
	}

	public override string GetEffectString()
	{
		return "+" + Demand.ToString();
	}
}
