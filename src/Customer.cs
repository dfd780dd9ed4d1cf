/*
 * Models a customer whose mood falls over time while the hero serves its order. Each frame the
 * inherited task update runs first; then, while mood drop is enabled, a timer counts down at the
 * level's mood-drop speed, and each expiry lowers mood by one and restarts the timer. At mood zero
 * all tasks are cancelled and the current station is asked to let the customer leave. The station
 * set through SetCurrentStation supplies the order and the work position.
 */
using System.Collections.Generic;
using UnityEngine;

public class Customer : Character
{
    public const int MaxMood = 5;

    public float MoodTime = 8.0f;

    [HideInInspector]
    public List<Product> Order = new List<Product>();
    [HideInInspector]
    public List<Product> UnpaidItems = new List<Product>();

    public Vector3 OverheadOffset;

    private Station m_CurrentStation;

    private int m_Mood = MaxMood;
    private float m_MoodTimer;
    private bool m_MoodDropEnabled;

    public void Start()
    {
        // Scales the mood duration by the auto-balance level, never below half: level 1 keeps 8 s,
        // level 0.5 gives 12 s, and level 1.5 or more gives 4 s.
        MoodTime = MoodTime * Mathf.Max(0.5f, (2.0f - Player.Current.GetAutoBalanceLevel()));

        // A zero change keeps the mood but fills the timer to MoodTime.
        ChangeMood(0);
    }

    public override void Update()
    {
        base.Update();

        // Mood calculation
        if (m_MoodDropEnabled && m_Mood > 0)
        {
            m_MoodTimer -= Time.deltaTime * Level.LevelStats.GetMoodDropSpeed();

            if (m_MoodTimer <= 0.0f)
            {
                ChangeMood(-1);
            }
        }
    }

    public Station GetCurrentStation()
    {
        return m_CurrentStation;
    }

    public void SetCurrentStation(Station station)
    {
        m_CurrentStation = station;
    }

    public override bool HasWorkFor(Character character)
    {
        // Only the hero may work here, and only while an order is pending.
        return HasOrder() && character == Hero.Current;
    }

    public override Character GetWorkCharacter()
    {
        if (HasOrder())
        {
            return Hero.Current;
        }
        else
        {
            return base.GetWorkCharacter();
        }
    }

    public override Vector3 GetWorkPosition()
    {
        if (m_CurrentStation != null)
        {
            return m_CurrentStation.GetStationWorkPositionForCustomer(this);
        }
        else
        {
            return base.GetWorkPosition();
        }
    }

    /// <summary>
    /// Lets the current station generate an order of up to three items.
    /// </summary>
    public void GenerateOrder()
    {
        Order = m_CurrentStation.GetOrder(3);
    }

    public bool HasOrder()
    {
        return Order != null && Order.Count > 0;
    }

    public override bool OnWorkStart(WorkTask task)
    {
        base.OnWorkStart(task);

		// Hand over order
		OrderTask orderTask = GetActiveTaskOfType< OrderTask >();
		// Hands over only while an OrderTask is active (exact type match, not subclasses) and the
		// main tray reports that it holds the ordered products.
		if (orderTask != null && HasOrder() && Tray.Main.HasProductsOnTray(Order))
		{
			List<Product> returnedProducts = Tray.Main.GetProductsFromTrayWithThrow(Order, gameObject, OverheadOffset);
            for (int i = 0; i < returnedProducts.Count; ++i)
            {
                UnpaidItems.Add(returnedProducts[i]);
                orderTask.GetOrderBalloon().RemoveProduct(returnedProducts[i]);
            }

            // Once products are handed over, this work lasts only half a second.
            task.WorkDuration = 0.5f;
		}

        // Returns true whatever the base call returned.
        return true;
    }

    public void ChangeMood(int amount)
    {
        m_Mood += amount;
        // Mood is clamped to 0..MaxMood, so mood 1 with amount -3 ends at 0, not -2; every call
        // also restarts the timer.
        m_Mood = Mathf.Clamp(m_Mood, 0, MaxMood);
        m_MoodTimer = MoodTime;

        if (m_Mood == 0)
        {
            Debug.Log("Angry!!!");
            CancelAllTasks();

            // Notify
            if (GetCurrentStation())
            {
                GetCurrentStation().TryToLeave(this);
            }
        }
    }

    /// <summary>
    /// Returns a value between 0-5. 0 being leaving and 5 being ecstatic.
    /// </summary>
    public int GetMood()
    {
        return m_Mood;
    }

    public string GetMoodString()
    {
        switch (m_Mood)
        {
            case 0: { return "leaving"; }
            case 1: { return "angry"; }
            case 2: { return "annoyed"; }
            case 3: { return "neutral"; }
            case 4: { return "happy"; }
            case 5: { return "estatic"; }
            default: { return "estatic"; }
        }
    }

    /// <summary>
    /// Between 0 - 1.
    /// </summary>
    public float GetMoodFraction()
    {
        // Gives the share of the timer that is left: with MoodTime 8 and 2 s left, this gives
        // 0.25.
        return (1.0f / MoodTime) * m_MoodTimer;
    }

    public void SetMoodDropEnabled(bool moodDropEnabled)
    {
        m_MoodDropEnabled = moodDropEnabled;
    }

    public virtual Vector3 GetOverheadPosition()
    {
        return transform.position + OverheadOffset;
    }
}
