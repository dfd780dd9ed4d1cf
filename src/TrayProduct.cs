/*
 * Pairs a tray icon with its product and a progress state. Each state change also sets the icon's
 * alpha: fully opaque for Final, half transparent for every other state.
 */
using UnityEngine;
using UnityEngine.UI;

public class TrayProduct
{
    public GameObject TrayObject;
    public Product Product;
    private TrayProductState m_State;

    public TrayProduct(GameObject trayObject, Product product)
    {
        TrayObject = trayObject;
        Product = product;
        // A new entry starts Queued and therefore dimmed.
        SetState(TrayProductState.Queued);
    }

    public void SetState(TrayProductState state)
    {
        m_State = state;
        if (m_State == TrayProductState.Final)
        {
            TrayObject.GetComponent<Image>().color = new Color(1, 1, 1, 1f);
        }
        else
        {
            TrayObject.GetComponent<Image>().color = new Color(1, 1, 1, 0.5f);
        }
    }

    public TrayProductState GetState()
    {
        return m_State;
    }

    public void UpdateIcon(Sprite icon)
    {
        // This checks whether the icon still exists, since the tray may already have destroyed it.
        if (TrayObject)
        {
            TrayObject.GetComponent<Image>().sprite = icon;
        }
    }
}
