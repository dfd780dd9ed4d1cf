/*
 * On start, sets the score balance, changes the hero's walk and work speed by the configured
 * differences (negative by default) and sets the eyelid value to 50.
 */
using UnityEngine;
using DG.Tweening;

public class HangoverEvent : LevelEvent {
	public float LevelScoreBalance = 0.9f;
	public float HeroWalkSpeedDifference = -0.3f;
	public float HeroWorkSpeedDifference = -0.3f;

	void Start () {
	
	}
	
	void Update () {
	
	}

	public override void StartEvent ()
	{
		Level.LevelStats.ScoreBalance = LevelScoreBalance;
		Hero.Current.ChangeWalkSpeed(HeroWalkSpeedDifference);
		Hero.Current.WorkSpeed += HeroWorkSpeedDifference;
		Hero.Current.SetOpenEyeLidValue(50);
	}
}
