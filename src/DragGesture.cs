/*
 * Drives a drag-to-complete gesture through a UI Scrollbar. The bar stays hidden until
 * StartGesture shows it. While the gesture is active, each frame sizes a fill image and moves an
 * optional attached transform to match the bar's value. When the value reaches 1, Complete runs
 * and hides the bar again.
 */
using UnityEngine;
using UnityEngine.UI;

public class DragGesture : Gesture
{
    public Scrollbar Scrollbar;
    public Image FillImage;

    public Transform AttachedTransform;
    public Vector3 AttachedTranslation;

    private bool m_Finished;

    private RectTransform m_ScrollRect;
    private float m_ButtonOffset;

    private Vector3 m_AttachedStartPosition;
    private Vector3 m_AttachedEndPosition;
    // Use this for initialization
    void Start ()
    {
        Scrollbar.gameObject.SetActive(false);

        m_ScrollRect = Scrollbar.GetComponent<RectTransform>();

       
        // Half the handle's width. A 400-wide bar with size 0.2 gives 40, which is the fill's
        // starting width so the fill begins under the handle.
        m_ButtonOffset = m_ScrollRect.sizeDelta.x * Scrollbar.size * 0.5f;

        if (AttachedTransform)
        {
            m_AttachedStartPosition = AttachedTransform.transform.localPosition;
            m_AttachedEndPosition = m_AttachedStartPosition + AttachedTranslation;
        }
         
    }
	
	// Update is called once per frame
	void Update ()
    {
        // Fill width runs from m_ButtonOffset at value 0 to the full bar width at value 1. With
        // 400 and 40, a value of 0.5 gives 40 + 360 * 0.5 = 220.
        if (Active)
        {
            //Fix overflow bug on the bar
            FillImage.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, (m_ButtonOffset + (m_ScrollRect.sizeDelta.x - m_ButtonOffset) * Scrollbar.value));

            if (AttachedTransform)
            {
                AttachedTransform.localPosition = Vector3.Lerp(m_AttachedStartPosition, m_AttachedEndPosition, Scrollbar.value);
            }
        }

        if(Active && Completed == false && Scrollbar.value == 1)
        {
            Complete();
        }
    }

    public override void StartGesture()
    {
        base.StartGesture();

        Scrollbar.gameObject.SetActive(true);
        Scrollbar.enabled = true;
    }

    public override void ResetGesture()
    {
        base.ResetGesture();

        Scrollbar.value = 0;
        Scrollbar.gameObject.SetActive(false);
    }
    
    public override void Complete()
    {
        base.Complete();
        Scrollbar.value = 0;
        Scrollbar.enabled = false;
        Scrollbar.gameObject.SetActive(false);
    }
}
