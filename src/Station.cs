using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Base station. It holds occupants, lets customers ask to leave, and moves them on to the first
/// next station with room.
/// </summary>
[AddComponentMenu("PellaNo/Stations/Station")]
public class Station : WorkObject 
{
    // Editor variables
    public Transform EntrancePosition;
    public float EntranceAcceptRange;

    public List<Station> NextStations;
    public bool RandomNextStation;

    // Mandetory dictates that the order will be completed regardless of Customer's mood.
    public bool Mandetory;

    [Header("Station properties:")]
    public int MaxOccupants = 1;
    
    /// <summary>
	///	Where a product is created this placement allows it to be seen for game interactions.
	/// </summary>
	public Placement[] ProductPlaces;

    // Variables
    private List<Customer> m_Occupants = new List<Customer>();
    private List<Customer> m_LeavingCustomers = new List<Customer>();
    private List<Product> m_OrderableProducts = new List<Product>();

    public virtual void Update()
    {
        // Listen for customers who want to leave.
        LookForNextStation();
    }

    // Look for customers that want to leave and moves them to the next station if available.
    private void LookForNextStation()
    {
        // Loops over a copy, because customers are removed from the list inside the loop.
        foreach(Customer customer in m_LeavingCustomers.ToArray())
        {
            foreach(Station station in NextStations)
            {
                if(station.MayOccupy(customer))
                {
                    if(RandomNextStation)
                    {
                        // The list is shuffled only once a customer is placed, so the random order
                        // affects the next customer, not this one.
                        MyExtensions.Shuffle(NextStations);
                    }

                    m_LeavingCustomers.Remove(customer);
                    // The customer is taken off this station before the next one claims them, so
                    // OnCustomerLeave sees them already gone.
                    m_Occupants.Remove(customer);
                    customer.SetCurrentStation(null);
                    
                    OnCustomerLeave(customer);
                    station.Occupy(customer);
                    break;
                }
            }
        }
    }
    
    // Find all Products the station can output.
	public void FindOrderableProducts()
	{
		// For each ProductPlaces find all PlacementSpots.
		foreach(Placement productPlacement in ProductPlaces)
		{
			// Products are appended with no check for duplicates. A product found both on a spot
			// and in its children counts twice, which makes it likelier to come up in orders.
			foreach(PlacementSpot spot in productPlacement.PlacementSpots)
			{
				if(spot.StoreObject != null)
				{
                    // Get the ProductOutput of each object
                    ProductOutput productOut = spot.StoreObject.GetComponent<ProductOutput>();
                    if (productOut)
                    {
                        // Add all of them as orderable Items
                        m_OrderableProducts.AddRange(productOut.GetOutputProducts());
                    }

                    // Check for any childs with Product script
                    ProductOutput[] productOuts = spot.StoreObject.GetComponentsInChildren<ProductOutput>();

                    // Loop them all and add the Product to our buffer.
                    foreach (ProductOutput output in productOuts)
                    {
                        m_OrderableProducts.AddRange(output.GetOutputProducts());
                    }

                }
			}
		}
	}

    // Create a random order from a list of products.
    // Returns a List<Products> containing the ordered Products.
    public List<Product> GetOrder(int orderSize)
    {
        // List for return containing order Items.
        List<Product> orderItems = new List<Product>();

        // Get a random value from 1 to the size of the order.
        int amountToOrder = Random.Range(1, orderSize + 1);

        // Loop for each item we want to order.
        for(int i = 0; i < amountToOrder; i++)
        {
            // Get a Product index from the total amount of orderable products.
            int randomProduct = Random.Range(0, m_OrderableProducts.Count);

            // Get the Product in the orderable list and add it to the list of order items.
            orderItems.Add(m_OrderableProducts[randomProduct]);
        }
        // Return our list of orderd items.
        return orderItems;
    }

    // Add a customer to the station as an occupant.
    public void Occupy(Customer customer)
    {
        // Customers with bad mood will be moved on unless the order is mandetory.
        if(customer.GetMood() == 0 && !Mandetory)
        {
            m_LeavingCustomers.Add(customer);
            return;
        }

        // Let customer occupy if station is open to it.
        if(MayOccupy(customer))
        {
            m_Occupants.Add(customer);
            customer.SetCurrentStation(this);

            OnCustomerOccupy(customer);
        }
        else
        {
            Debug.LogError("Customer tries to occupy but can't!");
        }
    }

    // Request customer to leave the station.
    public bool TryToLeave(Customer customer)
    {
        // Always returns false. Customers who are not occupants are ignored.
        if(HasOccupant(customer))
        {
            if(NextStations.Count > 0)
            {
                // When no station is open a customer can not leave.
                if(!m_LeavingCustomers.Contains(customer))
                {
                    m_LeavingCustomers.Add(customer);
                    OnCustomerTryToLeave(customer);
                }
            }
            else
            {
                // With nowhere left to go, the customer leaves the level and is destroyed.
                m_Occupants.Remove(customer);
                Level.Current.Customers.Remove(customer);
                Destroy(customer.gameObject);
            }
        }
        return false;
    }

    // Checks if customer is in the station.
    public bool HasOccupant(Customer customer)
    {
        return m_Occupants.Contains(customer);
    }

    // Returns if customer may occupy the station.
    // Or if customer my leave station, this depends on the Mandatory variable
    public virtual bool MayOccupy(Customer customer)
    {
        // A customer whose mood is 0 may pass any station that is not mandatory, even a full one.
        if(customer.GetMood() == 0 && !Mandetory)
        {
            return true;
        }

        if(m_Occupants.Count < MaxOccupants && !m_Occupants.Contains(customer))
        {
            return true;
        }
        return false;
    }

    public virtual Vector3 GetEntrancePos()
    {
        if(EntrancePosition)
        {
            return EntrancePosition.position;
        }
        return transform.position;
    }

    public virtual Vector3 GetStationWorkPositionForCustomer(Customer customer)
    {
        return GetWorkPosition();
    }

    public virtual void OnCustomerOccupy(Customer customer)
    {
        // Walks the customer to the entrance, then calls OnCustomerEnter once they are within
        // EntranceAcceptRange.
        customer.AddTask(new WalkToTask(customer.gameObject, GetEntrancePos(), EntranceAcceptRange), true);
        customer.AddTask(new CallTask(OnCustomerEnterArgs, customer), true);
    }

    // Proxy for non-customer params
    public void OnCustomerEnterArgs(params object[] args)
    {
        // The customer is always the first argument.
        Customer customer = args[0] as Customer;
        OnCustomerEnter(customer);
    }

    // Function which determines what happens once a customer occupies the station.
    public virtual void OnCustomerEnter(Customer customer)
    {
        // By default push customer to next station.
        TryToLeave(customer);
    }

    // Function which determines what happend once a customer leaves the station.
    public virtual void OnCustomerLeave(Customer customer)
    {

    }

    // A function which determines what happens when the station requests a customer to leave.
    public virtual void OnCustomerTryToLeave(Customer customer)
    {

    }

    public override void OnDrawGizmosSelected()
    {
        Gizmos.DrawWireSphere(GetEntrancePos(), EntranceAcceptRange);

        // Draw solid lines to the next station.
        Gizmos.color = Color.blue;
        foreach (Station station in NextStations)
        {
            Gizmos.DrawLine(transform.position, station.transform.position);
        }
        base.OnDrawGizmosSelected();
    }
}
