/*
 * Coin that flies along a ThrowCopy arc and, on landing, animates its score and profit into the
 * displayed totals.
 */
using UnityEngine;

public class ScoreCoin : MonoBehaviour
{
	public ParticleSystem CoinEmitter;
	public ParticleSystem TrailEmitter;

	private int m_Score = 0;
	private int m_Profit = 0;
	private ThrowCopy m_ThrowCopy;
	private bool m_Active;
	private AudioSource m_AudioSource;

	public void Awake()
	{
		m_ThrowCopy = GetComponent<ThrowCopy>();
		m_ThrowCopy.OnEndCallBack = OnThrowEnd;
		m_AudioSource = GetComponent<AudioSource>();
	}

	public void Jump(int score, int profit, Vector3 from, Vector3 to)
	{
		// A coin already in flight ignores new jumps; IsActive reports this state.
		if(m_Active)
			return;
		m_Score = score;
		m_Profit = profit;
		m_ThrowCopy.FromLocation = from;
		m_ThrowCopy.ToLocation = to;
		m_ThrowCopy.Reset();
		CoinEmitter.Play(true);
		if(m_AudioSource)
			m_AudioSource.Play();
		m_Active = true;
	}

	void OnThrowEnd()
	{
		// Guards against an end callback when no jump is active.
		if(!m_Active)
			return;

		m_Active = false;
		CoinEmitter.Stop(false, ParticleSystemStopBehavior.StopEmittingAndClear);
		TrailEmitter.Stop(false);

		// The display totals are raised here, when the coin lands.
		StartCoroutine(Level.LevelStats.AddDisplayProfitAnimated(m_Profit));
		StartCoroutine(Level.LevelStats.AddDisplayScoreAnimated(m_Score));
	}

	public bool IsActive()
	{
		return m_Active;
	}
}
