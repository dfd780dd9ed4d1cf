/*
 * One slot in a queue; it counts as occupied whenever Customer is not null.
 */
using UnityEngine;

public class QueuePosition
{
    public Customer Customer;
    public Transform Position;
    public bool IsFront = false;

    public QueuePosition(Transform position)
    {
        Position = position;
    }

    public bool IsOccupied()
    {
        return Customer != null;
    }
}
