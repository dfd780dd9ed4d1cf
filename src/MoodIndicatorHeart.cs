/*
 * Fills a heart by shrinking its mask's height; SetFraction relies on Start having recorded the
 * full height.
 */
using UnityEngine;

public class MoodIndicatorHeart : MonoBehaviour {

    public RectTransform HeartMask;

    float m_MaxSize;

	// Use this for initialization
	public void Start () {
        m_MaxSize = HeartMask.sizeDelta.y;
	}

    public void SetFraction(float fraction)
    {
        HeartMask.sizeDelta = new Vector2(HeartMask.sizeDelta.x, m_MaxSize * fraction);
    }
}
