using UnityEngine;

/// <summary>
/// Creates customers at a set interval during gameplay until the level's spawn quota is met, then
/// closes the shift.
/// </summary>
[AddComponentMenu("PellaNo/Stations/Spawn Station")]
public class SpawnStation : Station
{
    public GameObject[] CustomerPrefabs;
    public float SpawnDelay;
    public float FirstSpawnDelay = 1f;

    private float m_SpawnTimer = 1f;

    public void Start()
    {
        // The first level is somewhat a tutorial.
        if(Player.Current.GetPlayerData().LevelsFinished < 2)
        {
            // Early levels always wait a fixed 1 second before the first spawn.
            m_SpawnTimer = 1.0f;
        }
        else
        {
            m_SpawnTimer = FirstSpawnDelay;
        }
    }

    // The station creates new customers.
    public override void Update()
    {
        base.Update();

        // Spawn customers after level start and untill a set amount have been spawned.
        if(Level.Current.IsInGameplay() && Level.LevelStats.CustomersSpawned < Level.LevelStats.CustomersToSpawn)
        {
            m_SpawnTimer -= Time.deltaTime;

            if(m_SpawnTimer <= 0.0f)
            {
                SpawnCustomer();
                // The delay shrinks as the auto-balance level rises but never drops below half of
                // SpawnDelay. For example, with SpawnDelay 4, level 0 gives 8, level 1 gives 4,
                // and level 2 or higher gives 2.
                m_SpawnTimer = SpawnDelay * Mathf.Max(0.5f, 2.0f - Player.Current.GetAutoBalanceLevel());
            }
        }
    }

    public void SpawnCustomer()
    {
        GameObject newCustomer = Instantiate(CustomerPrefabs[Random.Range(0,CustomerPrefabs.Length)], GetEntrancePos(), transform.rotation);
        Customer customer = newCustomer.GetComponent<Customer>();

        // It's not exptected for the customer to not occupy but facilitated none the less just in case.
        if(MayOccupy(customer))
        {
            Occupy(customer);

            // Try to leave will push the customer along.
            TryToLeave(customer);

            Level.LevelStats.CustomersSpawned++;
            Level.Current.Customers.Add(customer);

            // The shift closes on the spawn that reaches the quota.
            if(Level.LevelStats.CustomersToSpawn <= Level.LevelStats.CustomersSpawned)
            {
                Level.Current.CloseShift();
            }
        }
        else
        {
            Destroy(customer.gameObject);
        }
    }
}
