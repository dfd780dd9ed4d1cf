/*
 * Clock dial that runs through three timed phases (before, available, after), turning its pointer
 * and swapping to the available sprite while the middle phase is on. Enable restarts the timer
 * from zero, and once all three phases have elapsed the clock disables and hides itself.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ClockTimer : UIObjectTarget
{
	public float PreTime;
	public float AvailableTime;
	public float PastTime;
	public Sprite AvailableSprite;
	public Sprite UnAvailableSprite;
	public GameObject ClockPointer;

	private float m_Timer;
	private bool m_Running;
	private bool m_Enabled = true;
	private Image m_Image;

	private void Start()
	{
		m_Image = GetComponent<Image>();
	}

	public override void Update()
	{
		base.Update();

		if(!m_Enabled || !m_Running)
			return;

		m_Timer += Time.deltaTime;
		if(m_Timer >= PreTime + AvailableTime + PastTime)
		{
			Disable();
		}

		UpdatePointer();
		if(IsAvailable())
		{
			if(m_Image.sprite != AvailableSprite)
			{
				m_Image.sprite = AvailableSprite;
			}
		}
		else if (m_Image.sprite != UnAvailableSprite)
		{
			m_Image.sprite = UnAvailableSprite;
		}
	}

	void UpdatePointer()
	{
		ClockPointer.transform.rotation = Quaternion.Euler(0, 0, -360 * GetFraction());
	}

	public float GetFraction()
	{
		// Each phase covers a third of the dial: with PreTime 10 and AvailableTime 20, a timer of
		// 20 gives 0.33 + 0.33/20 × 10 = 0.495, about 178 degrees clockwise.
		if(m_Timer < PreTime)
		{
			return 0.33f / PreTime * m_Timer;
		}
		if(m_Timer < AvailableTime + PreTime)
		{
			return 0.33f + 0.33f / AvailableTime * (m_Timer - PreTime);
		}
		return 0.66f + 0.33f / PastTime * (m_Timer - PreTime - AvailableTime);
	}

	public bool IsAvailable()
	{
		return m_Timer >= PreTime && m_Timer <= (AvailableTime + PreTime);
	}

	/// <summary>
	/// Pausing only stops the timer; it keeps its value.
	/// </summary>
	public void SetPaused(bool paused)
	{
		m_Running = !paused;
	}


	public void Disable()
	{
		m_Enabled = false;
		gameObject.SetActive(false);
	}

	public void Enable()
	{
		m_Enabled = true;
		m_Running = true;
		m_Timer = 0;
		gameObject.SetActive(true);
	}

	public bool GetEnabled()
	{
		return m_Enabled;
	}
}
