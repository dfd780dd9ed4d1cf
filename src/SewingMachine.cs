/*
 * Restocker whose components sit on blueprint papers; clicking a paper queues one sewing job for
 * that component. Each job moves the camera to the machine, shows the component on the dress and
 * starts a gesture. Completing the gesture restocks one unit and shows the stock, and then Exit
 * ends the work and restores the camera. Papers and ingredients share indices, and clicked papers
 * form a queue that OnWorkStart reads from the front.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections.Generic;
using DG.Tweening;

[AddComponentMenu("PellaNo/Restocker/Sewing Machine")]
public class SewingMachine : Restocker, ICameraZoom
{
	public AudioClip BlueprintClickSound;
	public List<GameObject> BlueprintPapers = new List<GameObject>();
	public Gesture SewingGesture;
	public SpriteRenderer SewingDress;
	public Transform CameraPosition;

	private bool m_Working;
	private bool m_Sewing;
	private List<ComponentButton> m_RestockIngredients = new List<ComponentButton>();
	private int m_ActiveBlueprint;
	private List<GameObject> m_SewingQueue = new List<GameObject>();

	void Start () {
		// Own input handling is switched off; work is queued through blueprint clicks instead.
		HandelOwnInput = false;
		foreach(GameObject blueprint in BlueprintPapers)
		{
			blueprint.SetActive(false);
		}
		SewingGesture.OnComplete += OnGestureComplete;
	}
	
	void Update () {
		
	}

	public override bool HasWorkFor(Character character)
	{
		return base.HasWorkFor(character) && m_RestockIngredients.Count > 0;
	}

	public override bool IsRestockerFor(ComponentButton component)
	{
		return m_RestockIngredients.Contains(component);
	}

	public override bool SetRestockerFor(ComponentButton component)
	{
		if(!IsRestockerFor(component) && component.RestockGroup == RestockGroup && BlueprintPapers.Count > m_RestockIngredients.Count)
		{
			// Papers fill in order: the third component claimed goes on BlueprintPapers[2], which
			// is how OnWorkStart maps a paper back to its ingredient.
			int index = m_RestockIngredients.Count;
			BlueprintPapers[index].SetActive(true);
			SpriteRenderer blueprintSpriteRenderer = GetBlueprintSpriteRenderer(BlueprintPapers[index]);
			if(blueprintSpriteRenderer != null)
			{
				blueprintSpriteRenderer.sprite = component.ComponentIcon;
			}
			ClickHandler blueprintClickHandler = BlueprintPapers[index].AddComponent<ClickHandler>();
			blueprintClickHandler.OnClick += OnBlueprintClick;

			m_RestockIngredients.Add(component);
			return true;
		}
		return false;
	}

	private SpriteRenderer GetBlueprintSpriteRenderer(GameObject blueprint)
	{
		// Falls back to a renderer on the paper itself when none is found.
		SpriteRenderer result = blueprint.GetComponentInChildren<SpriteRenderer>();
		if(!result)
		{
			result = blueprint.GetComponent<SpriteRenderer>();
		}
		return result;
	}

	public override bool OnWorkStart(WorkTask task)
	{
		base.OnWorkStart(task);
		// Clicking paper 2 and then paper 0 sews ingredient 2 first, then ingredient 0.
		m_ActiveBlueprint = BlueprintPapers.IndexOf(m_SewingQueue[0]);
		m_Working = true;
		Level.Current.MoveCameraTo(CameraPosition);
		SewingDress.sprite = m_RestockIngredients[m_ActiveBlueprint].ComponentIcon;
		SewingGesture.StartGesture();

		if(GetAudioSource(true)) {
			GetAudioSource(true).Play();
		}
		m_SewingQueue.RemoveAt(0);
		// OnWorkUpdate reports true only after Exit clears m_Working from the gesture callback.
		return false;
	}

	public override bool OnWorkUpdate(WorkTask task)
	{
		return !m_Working;
	}

	private void OnGestureComplete(Gesture caller)
	{
		if(GetAudioSource(true)) {
			GetAudioSource(false).Stop();
		}
		CreateThrowCopy(m_RestockIngredients[m_ActiveBlueprint], transform.position);
		m_RestockIngredients[m_ActiveBlueprint].Restock(1);
		ShowRestockIcon(m_RestockIngredients[m_ActiveBlueprint].GetStock());
		Exit();
	}

	void OnBlueprintClick(GameObject caller)
	{
		QueueWork();
		caller.transform.DOPunchScale(new Vector3(0.002f, 0.002f, 0.002f), 0.5f, 10, 1);
		if(BlueprintClickSound)
		{
			GetAudioSource(false).PlayOneShot(BlueprintClickSound);
		}
		m_SewingQueue.Add(caller);
	}

	void Exit()
	{
		if(GetAudioSource(true)) {
			GetAudioSource(false).Stop();
		}
		m_Working = false;
		m_Sewing = false;
		Level.Current.RemoveCameraOverwritePosition(true);
	}

	public Transform GetCameraZoomLocation()
	{
		return CameraPosition;
	}
}
