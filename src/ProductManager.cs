/*
 * Builds the scene's product catalogue and links it with store placements, restockers and the
 * player's purchase records. The constructor reads the active scene's store configuration and
 * initialises every Placement in the scene with it. CollectAllProducts must run before
 * GetRandomOrder or the restocker lookups, because it fills both the product list and the
 * restocker array they read. Purchase and order queries pass straight through to Player.Current.
 */
using SimpleJSON;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class ProductManager
{
    private List<Product> m_Products;
    private Restocker[] m_Restockers;
    private Placement[] m_ProductPlacements;
    private ScenePlacementConfiguration m_StoreConfiguration;
    private bool m_HasRestockers;

    public ProductManager()
    {
        m_StoreConfiguration = Player.Current.GetStoreConfiguration(SceneManager.GetActiveScene().name);

        CollectAllProductPlacements();
    }

    private void CollectAllProductPlacements()
    {
        m_ProductPlacements = Object.FindObjectsOfType<Placement>();

        foreach (Placement productPlacement in m_ProductPlacements)
        {
            // Every placement gets the same configuration, which is looked up by the active
            // scene's name.
            productPlacement.InitializeProductPlacement(m_StoreConfiguration);
        }
    }

    public Placement[] GetAllProductPlacements()
    {
        return m_ProductPlacements;
    }

    public bool HasProductPlacements()
    {
        return m_ProductPlacements.Length > 0;
    }

    public void CollectAllProducts()
    {
        m_Products = new List<Product>();

        m_Restockers = Object.FindObjectsOfType<Restocker>();

        ProductOutput[] productOutputs = Object.FindObjectsOfType<ProductOutput>();
        foreach (ProductOutput productOutput in productOutputs)
        {
            m_Products.AddRange(productOutput.GetOutputProducts());
        }

        ComponentButton[] componentButtons = Object.FindObjectsOfType<ComponentButton>();
        foreach (ComponentButton componentButton in componentButtons)
        {
            // A stock-using button with no restocker yet asks each restocker in turn to take it.
            // The flag is set even if none accepts.
            if (componentButton.UseStock && GetRestockerFrom(componentButton) == false)
            {
                m_HasRestockers = true;
                FindRestockerFor(componentButton);
            }
        }

        // Stations search for orderable products only after all products and restocker links are
        // in place.
        Station[] stations = Object.FindObjectsOfType<Station>();

        foreach (Station station in stations)
        {
            station.FindOrderableProducts();
        }
    }

    public List<Product> GetRandomOrder(int maxSize)
    {
        List<Product> order = new List<Product>();

        // Unity's integer Random.Range excludes its maximum, so maxSize 4 yields 1 to 3 items.
        int size = Random.Range(1, maxSize);

        for (int i = 0; i < size; i++)
        {
            // Items are drawn with replacement, so an order can repeat a product.
            int r = Random.Range(0, m_Products.Count);
            order.Add(m_Products[r]);
        }

        return order;
    }

    public bool HasPurchasedStoreProduct(PlacementItem product)
    {
        // Free items count as owned without consulting the player's records.
        if (product.PurchasePrice == 0)
        {
            return true;
        }

        return Player.Current.HasPurchasedProduct(product);
    }

    public void AddPurchasedProduct(PlacementItem product)
    {
        Player.Current.AddPurchasedProduct(product);
    }

    public bool IsOrderPending(PlacementItem product)
    {
        return Player.Current.IsOrderPending(product);
    }

    public void FinishOrder(PlacementItem product)
    {
        Player.Current.FinishOrder(product);
    }

    /// <summary>
    /// Returns the first restocker already bound to the button, or null. It reads m_Restockers, so
    /// it needs CollectAllProducts to have run first.
    /// </summary>
    public Restocker GetRestockerFrom(ComponentButton component)
    {
        foreach (Restocker restocker in m_Restockers)
        {
            if (restocker.IsRestockerFor(component))
            {
                return restocker;
            }
        }
        return null;
    }

    public Restocker FindRestockerFor(ComponentButton component)
    {
        foreach (Restocker restocker in m_Restockers)
        {
            // SetRestockerFor both tests and binds, so the first restocker that accepts wins and
            // the rest are not asked.
            if (restocker.SetRestockerFor(component))
            {
                return restocker;
            }
        }

        return null;
    }

    public bool HasRestockers()
    {
        return m_HasRestockers;
    }
}
