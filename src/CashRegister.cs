/*
 * Checks out customers at the front of queue lines, one every half second, while a work task runs.
 * OnWorkStart finds a payable customer and starts a coroutine that scores and clears each
 * customer's unpaid items, then fetches the next one; OnWorkUpdate reports true once none remains.
 * Start must run first, as it sizes the per-station rotation array and links order queue stations
 * back to this register.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class CashRegister : WorkObject {
	public List<QueueStation> QueueStations;

	public AudioClip PerCustomerSound;
	public AudioClip EndCashSound;
	public AudioClip[] ComboVoices;

	private Customer m_NextPayingCustomer = null;
	/// <summary>
	/// Per station, the index of the queue line checked first next time; it advances by one after
	/// each customer found.
	/// </summary>
	private int[] m_PreviousFirstLine;

	public void Start () {
		m_PreviousFirstLine = new int[QueueStations.Count];
		foreach(QueueStation queueStation in QueueStations)
		{
			OrderQueueStation orderQueueStation = queueStation.GetComponent<OrderQueueStation>();
			if(orderQueueStation)
			{
				orderQueueStation.CashRegister = this;
			}
		}
	}

	public override bool OnWorkStart(WorkTask task)
	{
		base.OnWorkStart(task);
		if(QueueStations.Count > 0)
		{
			task.WorkDuration = 10000;
			m_NextPayingCustomer = FindNextCustomer();
			if(m_NextPayingCustomer != null)
				StartCoroutine(IterateCustomers());
			return false;
		}
		return true;
	}

	public override bool OnWorkUpdate(WorkTask task)
	{
		return m_NextPayingCustomer == null;
	}

	IEnumerator IterateCustomers()
	{
		while(m_NextPayingCustomer != null)
		{
			// Example: items worth 10 and 15 with a profit percentage of 0.8 give round(25 × 0.8)
			// = 20.
			int totalProfit = m_NextPayingCustomer.UnpaidItems.Sum(product => product.Value);
			totalProfit = Mathf.RoundToInt(totalProfit * Level.LevelStats.ProductProfitPercentage);
			Level.LevelStats.AddScoreWithFloater(string.Empty, m_NextPayingCustomer.GetMood(), totalProfit, m_NextPayingCustomer.GetOverheadPosition());
			Level.Current.OnCheckout(m_NextPayingCustomer);
			if(PerCustomerSound)
			{
				GetAudioSource().PlayOneShot(PerCustomerSound);
			}
			foreach(Product product in m_NextPayingCustomer.UnpaidItems)
			{
				Player.Current.QuestTrigger(QuestTrigger.SellProduct, 1, product.QuestKeyWords);
			}
			Player.Current.QuestTrigger(QuestTrigger.CustomerCheckout, 1, m_NextPayingCustomer.GetMoodString());
			m_NextPayingCustomer.UnpaidItems.Clear();
			yield return new WaitForSeconds(0.5f);
			m_NextPayingCustomer = FindNextCustomer();
		}
		if(EndCashSound)
		{
			GetAudioSource().PlayOneShot(EndCashSound);
		}
		// The voice index is the combo count minus two: a combo of 3 needs at least two clips and
		// plays ComboVoices[1], while a combo of 1 plays nothing.
		int checkOutCombo = Level.Current.GetCheckoutComboCount ();
		if (checkOutCombo > 1 && ComboVoices.Length >= (checkOutCombo - 1))
			Level.Current.GetMainAudioSource ().PlayOneShot (ComboVoices [checkOutCombo - 2]);
		Level.Current.ResetCheckoutCombo();
	}

	Customer FindNextCustomer()
	{
		for(int i = 0; i < QueueStations.Count; i++)
		{
			for(int j = 0; j < QueueStations[i].QueueLines.Length; j++)
			{
				// With three lines and a start index of 2, lines are tried in the order 2, 0, 1.
				int current = (m_PreviousFirstLine[i] + j) % QueueStations[i].QueueLines.Length;
				QueueLine queueLine = QueueStations[i].QueueLines[current];
				Customer firstCustomer = queueLine.QueuePositions[0].Customer;
				if(firstCustomer != null && queueLine.IsCustomerOnPosition(0) && firstCustomer.GetActiveTaskOfType<PayTask>() != null)
				{
					m_PreviousFirstLine[i] = (m_PreviousFirstLine[i] + 1) % QueueStations[i].QueueLines.Length;
					return firstCustomer;
				}
			}
		}
		return null;
	}
}
