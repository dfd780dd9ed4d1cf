/*
 * Manages one line of waiting spots, each a QueuePosition built from a reference Transform, with
 * index 0 at the front. Customers join at the first free spot. When a spot empties, the customer
 * behind is walked forward, which clears their old spot and pulls the next customer up in turn. A
 * customer who reaches the front is handed to the owning QueueStation, or is given a
 * LeaveStationTask if the line has no station. Every frame, customers who have stopped moving are
 * turned to face along the line.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[AddComponentMenu("PellaNo/Stations/Queue Line")]
public class QueueLine : MonoBehaviour
{
    // Reference Points
    public Transform[] QueuePointTransforms;
    public Transform QueueWorkPosition;

    /// <summary>
    /// Built in Start with one entry per reference Transform in the same order, so its indexes
    /// match QueuePointTransforms.
    /// </summary>
    [HideInInspector]
    public QueuePosition[] QueuePositions;
    /// <summary>
    /// Set by QueueStation.Start; when it is null, the line sends front customers straight off to
    /// leave.
    /// </summary>
    [HideInInspector]
    public QueueStation QueueStation;
    

    private void Start()
    {
        QueuePositions = new QueuePosition[QueuePointTransforms.Length];
        for (int i = 0, length = QueuePointTransforms.Length; i < length; i++)
        {
            QueuePositions[i] = new QueuePosition(QueuePointTransforms[i]);

            if (i == 0)
            {
                QueuePositions[i].IsFront = true;
            }
        }
    }

    private void Update()
    {
        FaceCustomerToNextPosition();
    }

    private void FaceCustomerToNextPosition()
    {
        for (var i = 0; i < MaxOccupants(); i++)
        {
            // Customers still following a NavMesh path are left alone, so the turning does not
            // fight the walk.
            if (QueuePositions[i].Customer != null && !QueuePositions[i].Customer.NavMeshAgent.hasPath)
            {
                Vector3 position, direction;

                if (i == 0)
                {
                    // The front customer faces from the spot behind it toward its own spot,
                    // continuing the line's direction. With a single spot, it faces from the
                    // line's own transform instead.
                    position = QueuePositions.Length > 1 ? QueuePositions[i + 1].Position.position : transform.position;
                    direction = QueuePositions[i].Position.position;
                }
                else
                {
                    // Every other customer faces from their own spot toward the spot ahead.
                    position = QueuePositions[i].Position.position;
                    direction = QueuePositions[i - 1].Position.position;
                }

                Vector3 faceDirection = direction - position;

                // Each frame covers 20 percent of the remaining turn.
                QueuePositions[i].Customer.transform.rotation = Quaternion.Lerp(QueuePositions[i].Customer.transform.rotation, Quaternion.LookRotation(faceDirection), 0.2f);
            }
        }
    }

    public int MaxOccupants()
    {
        return QueuePointTransforms.Length;
    }

    public int OccupantCount()
    {
        return QueuePositions.Count((position) => {return position.Customer != null;});
    }

    public bool IsFull()
    {
        // The line counts as full as soon as its last spot is taken.
        return QueuePositions[QueuePositions.Length - 1].Customer != null;
    }

    public bool HasOccupant(Customer customer)
    {
        return QueuePositions.Any((position) => {return position.Customer == customer;});
    }

    public void EnterQueue(Customer customer)
    {
        // A customer already in this line is ignored, and if no spot is free the customer is left
        // unplaced.
        if(!HasOccupant(customer))
        {
            QueuePosition freePostion = GetFirstFreePosition();
            if(freePostion != null)
            {
                WalkCustomerToPosition(customer, freePostion);
            }
        }
    }

    public void WalkCustomerToPosition(Customer customer, QueuePosition QueuePos)
    {
        if(QueuePos.Customer == null)
        {
            // Removing the customer from their old spot first runs the step-forward cascade behind
            // them, and only then is this spot assigned.
            ClearCustomer(customer);

            QueuePos.Customer = customer;
            // The spot is claimed at once, before the walk finishes, so later lookups already see
            // it as taken.
            customer.AddTask(new WalkToTask(customer.gameObject, QueuePos.Position.position), false);

            if(QueuePos.IsFront)
            {
                if(QueueStation)
                {
                    QueueStation.OnCustomerAtFront(customer);
                }
                else
                {
                    customer.AddTask(new LeaveStationTask(customer), true);
                }
            }
        }
    }

    public void ClearCustomer(Customer customer)
    {
        for(var i = 0; i < MaxOccupants(); i++)
        {
            QueuePosition QueuePos = QueuePositions[i];

            if(QueuePos.Customer == customer)
            {
                QueuePos.Customer = null;
                // Example: with A, B and C in spots 0 to 2, clearing A walks B to spot 0. That
                // clears spot 1 and walks C to spot 1, so spot 2 ends empty.
                CloseLineToPoint(i);
                break;
            }
        }
    }

    public void CloseLineToPoint(int index)
    {
        // The last spot has nobody behind it, so the index check stops the cascade there.
        if(index < QueuePositions.Length - 1 && QueuePositions[index].Customer == null && QueuePositions[index + 1].Customer != null)
        {
            Customer tmpCustomer = QueuePositions[index + 1].Customer;
            WalkCustomerToPosition(tmpCustomer, QueuePositions[index]);
        }
    }

    public QueuePosition GetFirstFreePosition()
    {
        return QueuePositions.FirstOrDefault((position) => {return position.Customer == null;});
    }

    public Customer GetCustomerAtPosition(int index)
    {
        // An index past the end gives null; the index must not be negative.
        if(QueuePositions.Length > index)
        {
            return QueuePositions[index].Customer;
        }
        return null;
    }
    public bool IsCustomerOnPosition(int queuePositionIndex)
    {
        Customer customer = QueuePositions[queuePositionIndex].Customer;
        if (customer == null) return false;
        // A customer counts as in place within 0.3 units of the spot's Transform.
        float distance = Vector3.Distance(customer.transform.position, QueuePointTransforms[queuePositionIndex].position);
        return (distance < .3f);
    }
}
