/*
 * On start, overrides the level's score balance, adds extra customers to spawn and shifts customer
 * mood drop speed.
 */
using UnityEngine;

public class BlueMondayEvent : LevelEvent
{
	public float LevelScoreBalance = 0.8f;
	public float CustomerMoodDropSpeedDifference = 0f;
	public int ExtraCustomers = 0;

	void Start () {
	
	}

	public override void StartEvent ()
	{
		Level.LevelStats.ScoreBalance = LevelScoreBalance;
		Level.LevelStats.CustomersToSpawn += ExtraCustomers;
		Level.LevelStats.ChangeMoodDropSpeed(CustomerMoodDropSpeedDifference);
	}
}
