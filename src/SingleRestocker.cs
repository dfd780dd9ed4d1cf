/*
 * Restocker tied to at most one component, whose icon it shows. A click during gameplay queues
 * work, and each finished job adds one unit of stock if the component can take it.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;

[AddComponentMenu("PellaNo/Restocker/Single Restocker")]
public class SingleRestocker : Restocker
{
	public SpriteRenderer RestockIcon;
	public ComponentButton StockObject;

	void Start () {
		if(StockObject)
		{
			RestockIcon.sprite = StockObject.ComponentIcon;
		}
		else
		{
			RestockIcon.gameObject.SetActive(false);
		}
	}
	
	public override void OnPointerClick (PointerEventData eventData)
	{
		if(HandelOwnInput && Level.Current.IsInGameplay() && StockObject != null)
		{
			QueueWork();
		}
	}

	public override bool HasWorkFor(Character character)
	{
		return base.HasWorkFor(character) && StockObject != null;
	}

	public override bool IsRestockerFor(ComponentButton component)
	{
		return StockObject == component;
	}

	public override bool SetRestockerFor(ComponentButton component)
	{
		// Only an empty restocker in the matching group takes a component, so the first claimant
		// keeps it.
		if(component.RestockGroup == RestockGroup && StockObject == null)
		{
			ChangeRestockObject(component);
			return true;
		}
		return false;
	}

	private void ChangeRestockObject(ComponentButton stockObject)
	{
		StockObject = stockObject;
		// Passing null clears the assignment and hides the icon.
		if(StockObject)
		{
			RestockIcon.gameObject.SetActive(true);
			RestockIcon.sprite = StockObject.ComponentIcon;
		}
		else
		{
			RestockIcon.gameObject.SetActive(false);
		}
	}

	public override bool OnWorkStart(WorkTask task)
	{
		task.WorkDuration = WorkDuration;
		return base.OnWorkStart(task);
	}

	public override void OnWorkFinish(WorkTask task)
	{
		// When CanRestock is false, the finished work has no effect.
		if(StockObject.CanRestock())
		{
			CreateThrowCopy(StockObject, transform.position);
			StockObject.Restock(1);
			ShowRestockIcon(StockObject.GetStock());
		}
	}
}
