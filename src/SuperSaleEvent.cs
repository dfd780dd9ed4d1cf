/*
 * Adds a percentage of the planned customers and raises the product profit percentage that is
 * applied at checkout.
 */
using UnityEngine;
using DG.Tweening;

public class SuperSaleEvent : LevelEvent {
	public float SalePercentage;
	public float ExtraCustomerPercentage;

	void Start () {
	
	}
	
	void Update () {
	
	}

	public override void StartEvent ()
	{
		// Example: 20 planned customers at 0.25 add 5.
		int extraCustomers = Mathf.RoundToInt(Level.LevelStats.CustomersToSpawn * ExtraCustomerPercentage);
		Level.LevelStats.CustomersToSpawn += extraCustomers;
		Level.LevelStats.ProductProfitPercentage += SalePercentage;
	}
}
