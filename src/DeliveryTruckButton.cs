/*
 * Shows one of three truck sprites: empty, holding a pending order, or a new truck to buy. A click
 * opens the truck purchase popup in the new-truck state, or the delivery item popup for a linked
 * order; with neither, a click does nothing.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class DeliveryTruckButton : MonoBehaviour
{
    [Header("Assets")]
    public Sprite EmptyTruckSprite;
    public Sprite FullTruckSprite;
    public Sprite NewTruckSprite;

    private PendingOrder m_LinkedOrder;
    private bool m_NewTruckButton;
    private Image m_Image;

    private void Awake()
    {
        m_Image = GetComponent<Image>();
    }

    private void Update()
    {
        // Polled every frame: once the linked order's delivery time has passed, the game UI
        // refreshes all truck states. The check stays true on later frames unless that refresh
        // unlinks or replaces the order.
        if(m_LinkedOrder != null && m_LinkedOrder.DeliveryTime <= Game.Current.GetUnixTime())
        {
            GameUI.Current.SetDeliveryTruckStates();
        }
    }

    public void EmptyTruck()
    {
        m_NewTruckButton = false;
        m_LinkedOrder = null;
        m_Image.sprite = EmptyTruckSprite;
    }

    /// <summary>
    /// The new-truck flag is not cleared here, so a button in the new-truck state still opens the
    /// purchase popup unless EmptyTruck ran first.
    /// </summary>
    public void SetOrder(PendingOrder order)
    {
        m_LinkedOrder = order;
        m_Image.sprite = FullTruckSprite;
    }

    public void SetNewTruckState()
    {
        m_NewTruckButton = true;
        m_Image.sprite = NewTruckSprite;
    }

    public void OnTruckClick()
    {
        if(m_NewTruckButton)
        {
            GameUI.Current.OpenBuyDeliveryTruckPopup();
        }
        else if(m_LinkedOrder != null)
        {
            GameUI.Current.DeliveryItemPopup.gameObject.SetActive(true);
            GameUI.Current.DeliveryItemPopup.Open(this);
        }
    }

    public PendingOrder GetOrder()
    {
        return m_LinkedOrder;
    }
}
