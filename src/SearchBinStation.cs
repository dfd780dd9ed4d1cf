/*
 * A minigame that scatters random items in a box over product buttons. Start computes the box,
 * spawns RandomItemCount clones of random prefabs with drag handling, and hooks each product
 * button's valid click. Each work start reshuffles item and button positions. A valid click on a
 * product button queues and commits its product, consuming stock when the tray accepts it. Without
 * an exit button, the click also ends the minigame.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.EventSystems;

public class SearchBinStation : MinigameStation
{
    public Vector3 ItemBoundsCenter;
    public Vector3 ItemBoundsSize;
    public GameObject[] RandomItemPrefabs;
    public int RandomItemCount = 1;
    public List<Transform> ProductLocations;
    public ComponentProduct[] OutputProducts;
    GameObject ItemContainer;

    [HideInInspector]
    public Vector3 BoundsMin;
    [HideInInspector]
    public Vector3 BoundsMax;

    List<SearchBinDragItem> RandomItems = new List<SearchBinDragItem>();
    
    public override void Start()
    {
        base.Start();

        // Example: center (0,0,0) and size (1,0.2,1) give min (-0.5,-0.1,-0.5) and max
        // (0.5,0.1,0.5); drag items are clamped to these in local space.
        BoundsMin = ItemBoundsCenter - ItemBoundsSize * 0.5f;
        BoundsMax = BoundsMin + ItemBoundsSize;

        ItemContainer = new GameObject("ItemContainer");
        // The container is placed at the station's origin before parenting, so item local
        // positions are measured from there.
        ItemContainer.transform.position = transform.position;
        ItemContainer.transform.SetParent(transform);

        for(int i = 0; i < RandomItemCount; i++)
        {
            var item = Instantiate(RandomItemPrefabs[Random.Range(0, RandomItemPrefabs.Length)], ItemContainer.transform);
            // Each clone gets a box collider and a drag behaviour at runtime so pointer drags
            // reach it.
            item.AddComponent<BoxCollider>();
            var itemBehaviour = item.AddComponent<SearchBinDragItem>();
            itemBehaviour.Bin = this;
            RandomItems.Add(itemBehaviour);
        }

        foreach (ComponentProduct componentProduct in OutputProducts)
        {
            // Assignment replaces any OnValidClick set elsewhere, and out-of-stock clicks do not
            // reach this station.
            componentProduct.ComponmentButton.OnValidClick = OnComponentClick;
        }

        // Source objects are deactivated only after cloning, so the clones start active.
        foreach(GameObject item in RandomItemPrefabs)
        {
            item.SetActive(false);
        }

        ShuffleItems();
    }

    void Update()
    {

    }

    public override bool OnWorkStart(WorkTask task)
    {
        ShuffleItems();
        return base.OnWorkStart(task);
    }

    public override void OnDrawGizmosSelected()
    {
        base.OnDrawGizmosSelected();
        Gizmos.DrawWireCube(transform.position + ItemBoundsCenter, ItemBoundsSize);
    }

    void ShuffleItems()
    {
        foreach(var item in RandomItems)
        {
            // Picks a random local position inside the box starting from BoundsMin, plus a random
            // whole-degree world rotation.
            item.transform.localPosition = BoundsMin + new Vector3(Random.Range(0.0f, ItemBoundsSize.x), Random.Range(0.0f, ItemBoundsSize.y), Random.Range(0.0f, ItemBoundsSize.z));
            item.transform.rotation = Quaternion.Euler(Random.Range(0, 360), Random.Range(0, 360), Random.Range(0, 360));
        }

        ProductLocations.Shuffle();

        // Button i takes location i after the reorder, so there must be at least as many locations
        // as output products.
        for(int i = 0; i < OutputProducts.Length; i++)
        {
            OutputProducts[i].ComponmentButton.transform.localPosition = ProductLocations[i].localPosition;
        }
    }

    void OnComponentClick(ComponentButton component)
    {
        foreach (ComponentProduct componentProduct in OutputProducts)
        {
            if (componentProduct.ComponmentButton == component)
            {
                // The product is added and committed in one step; stock drops only if the tray
                // accepted it.
                Tray.Main.AddProductToQueue(componentProduct.OutputProduct);
                if (Tray.Main.CommitProductWithThrow(componentProduct.OutputProduct, this))
                {
                    componentProduct.ComponmentButton.ConsumeStock(1);
                }
            }
        }

        // Without an exit button, each pick ends the minigame.
        if(!ExitButton)
        {
            Exit();
        }
    }
    
    public override List<Product> GetOutputProducts()
    {
        var list = new List<Product>();

        foreach (ComponentProduct componentProduct in OutputProducts)
        {
            list.Add(componentProduct.OutputProduct);
        }

        return list;
    }
}
