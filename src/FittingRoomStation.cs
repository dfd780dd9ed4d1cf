/*
 * Runs a fitting room that a customer occupies for a timed fitting and that is left dirty
 * afterwards, so no new customer may enter until a worker cleans it. The customer's task chain
 * closes the curtain, waits, reopens it and calls SetDirty(true), which shows some gesture objects
 * and a tappable notifier that queues cleaning work. When work starts, the visible gestures begin
 * and the camera moves to the dirty view. Each finished gesture hides itself, and once enough are
 * done the room turns clean, so OnWorkUpdate ends the work and OnWorkFinish restores the collider
 * and camera. With no gesture objects, the cleaning task is given the station's WorkDuration
 * instead.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;

[AddComponentMenu("PellaNo/Stations/Fitting Room")]
public class FittingRoomStation : Station, ICameraZoom
{
	[Header("Fittingroom properties:")]
	public Transform FittingPosition;
	public float FittingTime;
	/// <summary>
	/// Pool of cleaning gestures; each time the room gets dirty, only the first
	/// DirtyObjectsPerClean entries after a shuffle are shown.
	/// </summary>
	public List<Gesture> DirtyObjects;
	/// <summary>
	/// Must be at most DirtyObjects.Count whenever the list is not empty, because SetDirty indexes
	/// that many entries.
	/// </summary>
	public int DirtyObjectsPerClean;
	public Transform DirtyCameraPosition;
	public GameObject DirtyStateNotifyPrefab;
	public Vector3 DirtyStateOffset;
	public AudioClip ItemCleanSound;
	public AudioClip AllCleanSound;
	public AudioClip CurtainSound;
	
	/// <summary>
	/// m_Dirty blocks new customers; m_Working keeps a second worker from being offered the same
	/// cleaning.
	/// </summary>
	private bool m_Dirty;
	private bool m_Working;
	private Animator m_Animator;
	private Collider m_Colider;
	/// <summary>
	/// Counts gestures finished in the current cleaning; reset each time the room becomes dirty.
	/// </summary>
	private int m_GesturesCompleted;
	private GameObject m_DirtyNotifier;
	
	public void Start()
	{
		m_Animator = GetComponent<Animator>();
		
		// Only clears the flag here; the gesture objects are hidden by the loop below.
		SetDirty(false);

		m_Colider = GetComponent<Collider>();

		// With gesture cleaning, completion comes from the gestures, so the timed work duration is
		// zeroed.
		if(DirtyObjects.Count > 0)
		{
			WorkDuration = 0.0f;
		}
		foreach(Gesture gesture in DirtyObjects)
		{
			// Each gesture is subscribed once and starts hidden, so only the chosen subset appears
			// when the room gets dirty.
			gesture.OnComplete += OnGestureComplete;
			gesture.gameObject.SetActive(false);
		}

		if(DirtyStateNotifyPrefab)
		{
            // The notifier sits under the UI stock indicator parent, follows this station at
            // DirtyStateOffset, and queues cleaning work when clicked; it stays hidden until the
            // room is dirty.
            m_DirtyNotifier = GameObject.Instantiate(DirtyStateNotifyPrefab, GameUI.Current.StockIndicatorParent.transform);
            m_DirtyNotifier.AddComponent<UIObjectTarget>().SetTarget(transform, DirtyStateOffset);
			m_DirtyNotifier.GetComponent<UnityEngine.UI.Button>().onClick.AddListener(QueueWork);
			m_DirtyNotifier.SetActive(false);
		}
	}

	public override void OnCustomerEnter(Customer customer)
	{
		// Customer's visit: face the entrance, order, walk to the fitting spot and face it, close
		// the curtain, wait FittingTime seconds, open it and dirty the room, pause half a second,
		// then leave.
		customer.AddTask(new DirectionTask(customer.gameObject, EntrancePosition.rotation))
			.AddChild(new OrderTask(customer))
			.AddChild(new WalkToTask(customer.gameObject, FittingPosition.position))
			.AddChild(new DirectionTask(customer.gameObject, FittingPosition.rotation))
			.AddChild(new CallTask(OnStartFitting))
			.AddChild(new WaitTask(FittingTime))
			.AddChild(new CallTask(OnFinishFitting))
			.AddChild(new WaitTask(.5f))
			.AddChild(new LeaveStationTask(customer));
	}
	
	public override bool MayOccupy(Customer customer)
	{
		// A dirty room refuses customers even when the base station would accept them.
		return base.MayOccupy(customer) && !m_Dirty;
	}

	void OnStartFitting(params object[] args)
	{
		if(m_Animator)
		{
			// The "Closed" animator bool drives the curtain; OnFinishFitting sets it back to
			// false.
			m_Animator.SetBool("Closed", true);
		}
		if(CurtainSound)
		{
			GetAudioSource().PlayOneShot(CurtainSound);
		}
	}
	
	void OnFinishFitting(params object[] args)
	{
		if(m_Animator)
		{
			m_Animator.SetBool("Closed", false);
		}
		if(CurtainSound)
		{
			GetAudioSource().PlayOneShot(CurtainSound);
		}

		// The room becomes dirty as the curtain opens, before the customer's half-second wait and
		// exit.
		SetDirty(true);
	}
	
	void SetDirty(bool dirty)
	{
		m_Dirty = dirty;
		
		if(m_Dirty)
		{
			if(DirtyObjects.Count > 0)
			{
				// With 5 objects and DirtyObjectsPerClean 2, entries 0 and 1 of the reordered list
				// are activated.
				DirtyObjects.Shuffle();
				
				for(int i = 0; i < DirtyObjectsPerClean; ++i)
				{
					DirtyObjects[i].gameObject.SetActive(true);
				}
				m_GesturesCompleted = 0;
			}

			if(m_DirtyNotifier)
			{
				m_DirtyNotifier.SetActive(true);
				// The notifier pops in from zero to full scale over half a second with a bounce.
				m_DirtyNotifier.transform.localScale = Vector3.zero;
				m_DirtyNotifier.transform.DOScale(1.0f, .5f)
					.SetEase(Ease.OutBounce);
			}
		}
	}

	public override bool HasWorkFor(Character character)
	{
		// Work is offered only while dirty and while nobody is already cleaning.
		return m_Dirty && !m_Working;
	}
	
	public override bool OnWorkStart(WorkTask task)
	{
		if(m_Dirty)
		{
			// The collider stays off until OnWorkFinish turns it back on.
			m_Colider.enabled = false;
			m_Working = true;

			if(m_DirtyNotifier)
			{
				m_DirtyNotifier.SetActive(false);
			}
			
			// Only the gestures activated by SetDirty are started.
			foreach(Gesture gesture in DirtyObjects)
			{
				if(gesture.gameObject.activeSelf)
				{
					gesture.StartGesture();
				}
			}
			
			// Cleaning up with gesture
			if(DirtyObjects.Count > 0)
			{
				if(DirtyCameraPosition)
				{
					Level.Current.MoveCameraTo(DirtyCameraPosition);
				}
			}
			else
			{
				// No gestures: cleaning becomes a plain timed task using this station's
				// WorkDuration.
				task.WorkDuration = WorkDuration;
			}
			
			return base.OnWorkStart(task);
		}
		
		// Not dirty: reports true without calling the base start.
		return true;
	}
	
	public override bool OnWorkUpdate(WorkTask task)
	{
		// Work continues until the gestures clear m_Dirty.
		return !m_Dirty;
	}
	
	public override void OnWorkFinish(WorkTask task)
	{
		m_Colider.enabled = true;
		m_Working = false;
		// Also clears the dirty state for timed cleaning, where no gesture callback does it.
		SetDirty(false);
		
		if(DirtyCameraPosition)
		{
			Level.Current.RemoveCameraOverwritePosition();
		}
	}
	
	void OnGestureComplete(Gesture gesture)
	{
		// With DirtyObjectsPerClean 3, the third completion plays AllCleanSound and cleans the
		// room.
		m_GesturesCompleted++;
		gesture.gameObject.SetActive(false);

		if(m_GesturesCompleted >= DirtyObjectsPerClean)
		{
			if(AllCleanSound)
			{
				GetAudioSource().PlayOneShot(AllCleanSound);
			}

			SetDirty(false);
		}
	}

	public Transform GetCameraZoomLocation()
	{
		// The camera zoom target is the same transform used for the cleaning view.
		return DirtyCameraPosition;
	}
}
