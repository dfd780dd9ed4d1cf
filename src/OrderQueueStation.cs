/*
 * Puts each customer in the shortest line, and when they reach the front, queues order, pay and
 * leave tasks depending on whether a cash register is linked.
 */
using UnityEngine;

[AddComponentMenu("PellaNo/Stations/Order Queue")]
public class OrderQueueStation : QueueStation
{
    [HideInInspector]
    public CashRegister CashRegister;

    public override void OnCustomerEnter(Customer customer)
    {
        GetShortestLine().EnterQueue(customer);

        if(CashRegister != null)
        {
            if (customer.UnpaidItems.Count > 0)
            {
                // Customers arriving with unpaid items get a pay task as soon as they join.
                customer.AddTask(new PayTask(customer), false);
            }
        }
    }

    public override void OnCustomerAtFront(Customer customer)
    {
        if(CashRegister != null)
        {
            // With a register, only customers with nothing unpaid order and pay at the front; the
            // rest already got a pay task on entry.
            if (customer.UnpaidItems.Count == 0)
            {
                customer.AddTask(new OrderTask(customer), true);
                customer.AddTask(new PayTask(customer), true);
            }
        }
        else
        {
            customer.AddTask(new OrderTask(customer), true);
        }

        // Every customer leaves after the front tasks, register or not.
        customer.AddTask(new LeaveStationTask(customer), true);
    }
}
