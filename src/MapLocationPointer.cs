/*
 * Screen pointer for a MapLocationButton; Init must run before OnClick. Init makes it follow the
 * button at its offset, shows the alert for unpacked products, swaps in the button's icon, and
 * OnClick routes to GotoLocation.
 */
using UnityEngine;
using UnityEngine.UI;

public class MapLocationPointer : MonoBehaviour {

    public GameObject AlertIndicator;
    public Image Icon;

    private MapLocationButton m_Button;

    public void Init(MapLocationButton button)
    {
        m_Button = button;

        var t = gameObject.AddComponent<UIObjectTarget>();
        t.SetTarget(button.transform, m_Button.PointerOffset);
        AlertIndicator.SetActive(Player.Current.HasUnpackedProductsInScene(m_Button.SceneName));

        if (m_Button.PointerIcon)
        {
            Icon.sprite = m_Button.PointerIcon;
        }
    }

    public void OnClick()
    {
        m_Button.GotoLocation();
    }
}
