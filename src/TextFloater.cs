/*
 * Pops up a text and score label, lifts it, then hides it.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class TextFloater : MonoBehaviour {
	public Text DescriptionText;
	public Text ScoreText;

	private RectTransform m_RectTransform;

	void Awake()
	{
		m_RectTransform = GetComponent<RectTransform>();
	}
	
	public void ShowFloater(string text, int score, Vector2 location)
	{
		DescriptionText.text = text;
		// Zero or negative scores show no amount.
		if(score > 0)
		{
			ScoreText.text = "+$" + score.ToString();
		}
		else
		{
			ScoreText.text = string.Empty;
		}
		m_RectTransform.anchoredPosition = location;
		m_RectTransform.localScale = new Vector3(1, 0, 1);
		Sequence sequence = DOTween.Sequence();
		// Grows in 0.3 s with a bounce, holds for 0.7 s, then rises 100 units while shrinking over
		// 0.5 s, and deactivates after 1.5 s in all.
		sequence.Append(m_RectTransform.DOScaleY(1f, 0.3f).SetEase(Ease.OutBounce)).AppendInterval(0.7f).Append(m_RectTransform.DOAnchorPosY(location.y + 100, 0.5f)).Join(m_RectTransform.DOScaleY(0f, 0.5f)).AppendCallback(OnShowSequenceEnd);
	}

	void OnShowSequenceEnd()
	{
		gameObject.SetActive(false);
	}
}
