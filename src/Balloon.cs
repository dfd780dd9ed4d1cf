/*
 * A pop-up UI balloon tied to a target object. Start opens it with a bouncing scale tween and an
 * optional sound. Close shrinks it and deactivates it after 0.2 seconds, unless Open runs again in
 * the meantime. Subclasses size the BalloonImage and parent content into it. ShowMoodIndicator
 * adds one mood indicator above the balloon when the target has a Customer.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

public class Balloon : UIObjectTarget
{
    public GameObject BalloonImage;
    public GameObject TipImage;
    public AudioClip PopUpSound;
	public OnClickDelegate OnClick;
	/// <summary>
	/// Records whether Open or Close ran last, so a close animation still in progress can tell that
	/// it was overridden.
	/// </summary>
	private bool m_Opened = false;
	private MoodIndicator m_MoodIndicator;
	private Vector3 m_Offset = new Vector3();

	public delegate void OnClickDelegate();

    public virtual void Start()
    {
        Open();
    }

    public void Open()
    {
        gameObject.SetActive(true);
        m_Opened = true;
		// Starting from zero scale lets the bounce tween grow the balloon from nothing up to full
		// size.
		transform.localScale = new Vector3(0.0f, 0.0f, 0.0f);
		transform.DOScale(1.0f, 0.5f).SetEase(Ease.OutBounce);

        if(PopUpSound)
        {
            Level.Current.PlayAudioSample(PopUpSound, 1.0f);
        }
    }

    public void Close()
    {
        m_Opened = false;
        StartCoroutine(CloseAnimated());
    }

	IEnumerator CloseAnimated()
	{
		transform.DOScale(0.0f, 0.2f);
		yield return new WaitForSeconds(0.2f);

		// If Open ran during the 0.2-second shrink, m_Opened is true again and the balloon stays
		// active.
		if(!m_Opened)
		{
			gameObject.SetActive(false);
		}
	}
	
	public void OnMouseUp()
	{
		OnClick();
	}

	public override RectTransform GetCanvasTransform()
	{
		return Level.Current.BalloonCanvas.GetComponent<RectTransform>();
	}

	public void SetSize(float width, float height)
	{
		BalloonImage.GetComponent<RectTransform>().sizeDelta = new Vector2(width, height);
	}

	public void AddContent(GameObject content)
	{
		content.transform.SetParent(BalloonImage.transform);
	}

    public void ShowMoodIndicator()
    {
		Customer customer = GetTarget().GetComponent<Customer>();

        // Creates at most one indicator per balloon, and none when the target has no Customer
        // component.
        if (m_MoodIndicator != null  || customer == null)
        {
            return;
        }

        GameObject indicatorObject = new GameObject("MoodIndicator", typeof(RectTransform));
        indicatorObject.transform.SetParent(transform);
        m_MoodIndicator = indicatorObject.AddComponent<MoodIndicator>();

        m_MoodIndicator.LinkCustomer(customer);

        // Places the indicator 80 units above the image's current height, so a height of 100 puts
        // it at y = 180. Later SetSize calls do not move it.
        float balloonHeight = BalloonImage.GetComponent<RectTransform>().sizeDelta.y + 80.0f;
        indicatorObject.transform.localPosition = new Vector3(0.0f, balloonHeight, 0.0f);
    }
}
