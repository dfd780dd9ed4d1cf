/*
 * Base for work objects that refill ComponentButton stock; subclasses override IsRestockerFor and
 * SetRestockerFor to claim components, and both return false here. It provides two visuals: a
 * thrown copy of the component's icon that flies to the component, and a stock indicator that pops
 * up, rises and hides.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;

[AddComponentMenu("")]
public class Restocker : WorkObject
{
	public int RestockGroup;

	private StockIndicator m_StockIndicator;
	private Sequence m_ShowSequence;

	public virtual bool IsRestockerFor(ComponentButton component)
	{
		return false;
	}

	public virtual bool SetRestockerFor(ComponentButton component)
	{
		return false;
	}

	public void CreateThrowCopy(ComponentButton target, Vector3 fromLocation)
	{
		if(target.RestockThrowSound)
			GetAudioSource().PlayOneShot(target.RestockThrowSound);
		GameObject throwIcon = new GameObject("Restock_Throw");
		SpriteRenderer throwImage = throwIcon.AddComponent<SpriteRenderer>();
		throwImage.sprite = target.ComponentIcon;
		throwIcon.transform.position = transform.position;
		// Scales the icon to half a world unit wide: a sprite 2 units wide gets a scale of 0.25.
		float localScale = 1 / throwImage.bounds.size.x * 0.5f;
		throwIcon.transform.localScale = new Vector3(localScale, localScale, localScale);
		ThrowCopy throwCopy = throwIcon.AddComponent<ThrowCopy>();
		if(target.RestockThrowLandSound)
		{
			throwCopy.OnLandAudioClip = target.RestockThrowLandSound;
		}
		throwCopy.FromLocation = fromLocation;
		throwCopy.ToLocation = target.transform.position;
		throwCopy.DestroyOnEnd = true;
		throwCopy.JumpOffset = 1.0f;
		throwCopy.Duration = 1.0f;
	}

	public void CreateStockIndicator()
	{
		// Created lazily on the first display, from the UI/StockIndicator resource, under the game
		// UI's indicator parent.
		GameObject stockIndicator = Instantiate(Resources.Load<GameObject>("UI/StockIndicator"), GameUI.Current.StockIndicatorParent.transform);
		m_StockIndicator = stockIndicator.GetComponent<StockIndicator>();
		m_StockIndicator.gameObject.SetActive(false);
		m_StockIndicator.SetTarget(transform, new Vector3(0, 0, 0));
	}

	public void ShowRestockIcon(int stockAmount)
	{
		if(!m_StockIndicator)
		{
			CreateStockIndicator();
		}
		m_StockIndicator.SetStock(stockAmount);
		m_StockIndicator.gameObject.SetActive(true);
		m_StockIndicator.Container.localScale = new Vector3(0, 0, 0);
		m_StockIndicator.Container.anchoredPosition = new Vector3(0, 0, 0);
		// Following is off so the rise can animate freely; the final callback turns it back on as
		// the indicator hides.
		m_StockIndicator.FollowTarget = false;
		m_StockIndicator.Container.DOAnchorPosY(100, 0.5f);
		// A new display stops the last one, which would otherwise shrink and hide this one.
		if(m_ShowSequence != null)
			m_ShowSequence.Kill();
		// Pops to full size in 0.1 s, holds for 0.3 s and shrinks in 0.1 s, matching the 0.5 s
		// rise.
		m_ShowSequence = DOTween.Sequence().Append(m_StockIndicator.Container.DOScale(1f, 0.1f)).AppendInterval(0.3f).Append(m_StockIndicator.Container.DOScale(0f, 0.1f)).AppendCallback(() =>
		{
			m_StockIndicator.FollowTarget = true;
			m_StockIndicator.gameObject.SetActive(false);
		});
	}
}
