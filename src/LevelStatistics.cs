using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

//Level statistics keeps track of score and profit throughout the level.
//It also contains settings that change per level.
//It is the link between Level, GameUI, Hero and Target.
//LevelStatistics determines which stars the level has given when finishing
[System.Serializable]
public class LevelStatistics {

	public int CustomersSpawned;
	public int CustomersToSpawn = 1;

	public int Score;
	public int[] StarScores = new int[3]{ 1000, 2000, 3000 };
	public float ScoreBalance = 1.0f;
	public int DisplayScore;
	public int Profit;
	public int DisplayProfit;

	public int MouseMoney = 10;
	public int MouseScore = 3;
	private bool m_MouseFound;

	public int QuickScore = 1;
	public int ComboScore = 1;

	public float ProductProfitPercentage = 1.0f;

	private float m_MoodDropSpeed = 1.0f;

	public LevelStatistics()
	{
		CustomersToSpawn = GameValues.BaseCustomers;
	}

	//Determines star scores based on amount of customers, amount of quick-looting and the store balance
	public void DetermineLevelBalance()
	{
		// Example: 10 customers, QuickScore 1, ComboScore 1 and MouseScore 3 give 55; with auto
		// balance 1.0 and ScoreBalance 1.0 the stars are 33, 44 and 55.
		int scoreToBeat = CustomersToSpawn * 5 + QuickScore + ComboScore + MouseScore;
		float autoBalance = Player.Current.GetAutoBalanceLevel();
		scoreToBeat = Mathf.RoundToInt(scoreToBeat * autoBalance * ScoreBalance);
		StarScores = new int[3] { Mathf.RoundToInt(scoreToBeat * 0.6f), Mathf.RoundToInt(scoreToBeat * 0.8f), scoreToBeat };
		GameUI.Current.ScoreBar.SetStarScores(Level.LevelStats.StarScores);
	}

	//Gives score with floater after a delay
	public IEnumerator AddScoreWithFloaterDelayed(string text, int score, int profit, Vector3 position, float delay)
	{
		// The real totals rise at once; only the floater waits for the delay.
		AddScore(score, false);
		AddProfit(profit, false);
		yield return new WaitForSeconds(delay);
		GameUI.Current.CreateScoreFloater(text, score, profit, position);
	}

	//Gives score with floater
	public void AddScoreWithFloater(string text, int score, int profit, Vector3 position)
	{
		AddScore(score, false);
		AddProfit(profit, false);
		GameUI.Current.CreateScoreFloater(text, score, profit, position);
	}

	//Gives profit
	public void AddProfit(int profit, bool display)
	{
		Profit += profit;
		if(display)
			DisplayProfit += profit;
	}

	//Updates profit that has been displayed in the UI
	public void AddDisplayProfit(int profit)
	{
		// The shown value never passes the real one; zero or negative amounts change nothing.
		profit = Mathf.Min(profit, Profit - DisplayProfit);
		if(profit > 0)
			DisplayProfit += profit;
	}

	//Updates profit that has been displayed in the UI with animation
	public IEnumerator AddDisplayProfitAnimated(int profit)
	{
		profit = Mathf.Min(profit, Profit - DisplayProfit);
		if(profit > 0)
		{
			// The amount is shown in about ten steps of 0.025 s; for 95 that is nine steps of 10
			// and one of 5.
			int profitPerFraction = Mathf.CeilToInt(profit / 10f);
			int profitAdded = 0;
			while(profitAdded < profit)
			{
				int profitToAdd = Mathf.Min(profitPerFraction, profit - profitAdded);
                DisplayProfit += profitToAdd;
				profitAdded += profitToAdd;
				yield return new WaitForSeconds(0.025f);
			}
		}
	}

	//Gives score
	public void AddScore(int score, bool display)
	{
		this.Score += score;
		if(display)
			DisplayScore += score;
	}


	//Updates score that has been displayed in the UI
	public void AddDisplayScore(int score)
	{
		score = Mathf.Min(score, Score - DisplayScore);
		if(score > 0)
			DisplayScore += score;
	}

	//Updates score that has been displayed in the UI with animation
	public IEnumerator AddDisplayScoreAnimated(int score)
	{
		score = Mathf.Min(score, Score - DisplayScore);
		if(score > 0)
		{
			int scorePerFraction = Mathf.CeilToInt(score / 10f);
			int scoreAdded = 0;
			while(scoreAdded < score)
			{
				int scoreToAdd = Mathf.Min(scorePerFraction, score - scoreAdded);
                DisplayScore += scoreToAdd;
				scoreAdded += scoreToAdd;
				yield return new WaitForSeconds(0.025f);
			}
		}
	}

	//Determines stars earned based on score
	public int GetStarsAchieved()
	{
		// Searches from the highest threshold down, so the best star reached is returned;
		// StarScores must be ascending.
		for(int i=StarScores.Length-1;i>=0;i--)
		{
			if(Score >= StarScores[i])
				return (i+1);
		}
		return 0;
	}

	//Get the state of mouse found
	public bool MouseFound()
	{
		return m_MouseFound;
	}

	//Sets the mouse as found, and notifies customers of found mouse
	public void SetMouseFound(bool found)
	{
		m_MouseFound = true;
		GameUI.Current.ShowMouse();
	}

	public float GetMoodDropSpeed()
	{
		return GameValues.BaseMoodDropSpeed * m_MoodDropSpeed;
	}

	public void ChangeMoodDropSpeed(float changePercentage)
	{
		// Changes add to the multiplier, which never drops below 0.1; 1.0 with -0.5 gives half the
		// base speed.
		m_MoodDropSpeed = Mathf.Max(0.1f, m_MoodDropSpeed + changePercentage);
	}
}
