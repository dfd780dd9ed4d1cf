/*
 * A task that, on start, asks the customer's current station to let that customer leave.
 */
using UnityEngine;

public class LeaveStationTask : Task
{
    private Customer m_Customer;
	
	public LeaveStationTask()
	{
	}
	
	public LeaveStationTask(Customer customer)
	{
		m_Customer = customer;
	}
	
	public override bool OnStart()
	{
		m_Customer.GetCurrentStation().TryToLeave(m_Customer);
		return true;
	}
}
