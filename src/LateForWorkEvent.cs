/*
 * Adds customers and speeds up early spawning by swapping in a shorter spawn delay, then restores
 * the original delay once enough customers have spawned.
 */
using UnityEngine;
using DG.Tweening;

public class LateForWorkEvent : LevelEvent {
	public int ExtraCustomers = 0;
	public int EarlyCustomerAmount = 0;
	public float EarlyCustomerSpawnDelay;

	private SpawnStation m_SpawnStation;
	private float m_OriginalSpawnDelay;
	private bool m_Finished;

	void Start () {
	
	}
	
	void Update () {
		// Depends on StartEvent having stored the station; with EarlyCustomerAmount 5, the delay
		// is restored after 4 spawns.
		if(!m_Finished && Level.LevelStats.CustomersSpawned >= EarlyCustomerAmount-1)
		{
			m_SpawnStation.SpawnDelay = m_OriginalSpawnDelay;
			m_Finished = true;
		}
	}

	public override void StartEvent ()
	{
		Level.LevelStats.CustomersToSpawn += ExtraCustomers;
		m_SpawnStation = FindObjectOfType<SpawnStation>();
		m_OriginalSpawnDelay = m_SpawnStation.SpawnDelay;
		m_SpawnStation.SpawnDelay = EarlyCustomerSpawnDelay;
	}
}
