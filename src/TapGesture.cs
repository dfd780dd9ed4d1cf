/*
 * A gesture completed by a single tap, either on a spawned UI button that follows the object or on
 * the object's own collider. Both routes end in OnClick, which completes the gesture only while it
 * is Active.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;

public class TapGesture : Gesture, IPointerClickHandler {

    public GameObject ButtonPrefab;
    public Vector3 ButtonOffset;
    public float ButtonDelay;

    private GameObject m_TapButton;
    private Collider m_Collider;

    public void Start()
    {
        //Initialize the tap button
        if (ButtonPrefab)
        {
            m_TapButton = Instantiate(ButtonPrefab, GameUI.Current.StockIndicatorParent.transform);
            var b = m_TapButton.GetComponent<Button>();
            b.onClick.AddListener(OnClick);

            var t = m_TapButton.AddComponent<UIObjectTarget>();
            t.SetTarget(transform, ButtonOffset);
            m_TapButton.SetActive(false);
        }

        //Disable the collider for the time till the gesture starts
        m_Collider = GetComponent<Collider>();
        if (m_Collider)
        {
            m_Collider.enabled = false;
        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        OnClick();
    }

    void OnClick()
    {
        if (Active)
        {
            Complete();

            // Hiding the button and disabling the collider after completion keeps further taps
            // from reaching the gesture.
            if (m_TapButton)
            {
                m_TapButton.SetActive(false);
            }
            if(m_Collider)
            {
                m_Collider.enabled = false;
            }
        }
    }

    public override void StartGesture()
    {
        if (m_TapButton)
        {
            m_TapButton.SetActive(true);
            m_TapButton.transform.localScale = new Vector3();
            // The button pops in from zero scale with a bounce after ButtonDelay;
            // base.StartGesture runs last, once the button and collider are ready.
            m_TapButton.transform.DOScale(1, 0.5f).SetDelay(ButtonDelay).SetEase(Ease.OutBounce);
        }

        if (m_Collider)
        {
            m_Collider.enabled = true;
        }

        base.StartGesture();
    }
}
