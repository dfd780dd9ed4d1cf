/*
 * A station that holds customers in several QueueLines and lets each line's front customer leave.
 * Start links every line back to this station and sets the station's capacity to the total number
 * of spots. An entering customer goes straight on if a next station may take them; otherwise they
 * join the least-occupied line. When a customer leaves, they are removed from every line, and the
 * lines are rebalanced by moving a waiting customer into an empty line.
 */
using System.Linq;
using UnityEngine;

[AddComponentMenu("PellaNo/Stations/Queue Station")]
public class QueueStation : Station
{
    public QueueLine[] QueueLines;

    public virtual void Start()
    {
        int totalOccupants = 0;
        foreach(QueueLine queue in QueueLines)
        {
            queue.QueueStation = this;
            totalOccupants += queue.MaxOccupants();
        }
        // This replaces the inspector value, so capacity follows the lines' spot counts.
        MaxOccupants = totalOccupants;
    }

    public override void OnCustomerEnter(Customer customer)
    {
        foreach(Station station in NextStations)
        {
            // If any next station may take the customer, the queue is skipped entirely.
            if(station.MayOccupy(customer))
            {
                TryToLeave(customer);
                return;
            }
        }

        QueueLine shortesLine = GetShortestLine();
		shortesLine.EnterQueue(customer);
    }
	
	public override void OnCustomerLeave(Customer customer)
	{
		ClearCustomer(customer);
        OptimizeQueueLines();
	}

    public virtual void OnCustomerAtFront(Customer customer)
    {
        // Reaching the front is the point where a queued customer is asked to leave; subclasses
        // can override this.
        customer.AddTask(new LeaveStationTask(customer), true);
    }

    private void ClearCustomer(Customer customer)
    {
        foreach(QueueLine queue in QueueLines)
        {
            queue.ClearCustomer(customer);
        }
    }

    public QueueLine GetShortestLine()
    {
        // Starts from the first line even if it is full; any line with room replaces a full one.
        // A tie keeps the earlier line.
        QueueLine line = QueueLines[0];

        foreach(QueueLine queue in QueueLines)
        {
            if(!queue.IsFull() && (line.IsFull() || queue.OccupantCount() < line.OccupantCount()))
            {
                line = queue;
            }
        }
        return line;
    }

    public void OptimizeQueueLines()
    {
        QueueLine emptyLine = QueueLines.FirstOrDefault((line) => {return line.OccupantCount() == 0;});
        // Rebalancing happens only when some line has nobody in it.
        if(!emptyLine) return;
        
        QueueLine biggestLine = null;
        foreach(QueueLine queue in QueueLines)
        {
            int occupants = queue.OccupantCount();
            if(occupants > 1)
            {
                // Only lines with two or more customers qualify, so the customer in a one-person
                // line is never moved; a tie keeps the earlier line.
                if(biggestLine == null || biggestLine.OccupantCount() < occupants)
                {
                    biggestLine = queue;
                }
            }
        }

        if(biggestLine)
        {
            // The customer in spot 1 is moved, not the front one. Example: lines holding 0 and 3
            // customers end with 1 and 2 after the third customer steps up.
            Customer customer = biggestLine.GetCustomerAtPosition(1);
            if(customer)
            {
                biggestLine.ClearCustomer(customer);
                emptyLine.EnterQueue(customer);
            }
        }
    }

    public override Vector3 GetStationWorkPositionForCustomer(Customer customer)
    {
        if(QueueLines != null)
        {
            foreach(QueueLine queue in QueueLines)
            {
                // A customer in a line that has its own work position uses it; everyone else falls
                // back to the station's default.
                if(queue.QueueWorkPosition != null && queue.HasOccupant(customer))
                {
                    return queue.QueueWorkPosition.position;
                }
            }
        }

        return GetWorkPosition();
    }
}
