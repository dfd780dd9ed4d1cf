/*
 * Drives a score bar's mask width and its star icons. Without thresholds the width grows linearly.
 * Once SetStarScores supplies thresholds, each SetScore finds the highest star reached, pops in
 * newly reached stars with particles, sound and callback, and interpolates the width between star
 * positions. m_AchievedStars stays -1 while no star is reached.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ScoreBar : MonoBehaviour {

    public RectTransform ScoreBarMaskRect;
    public Image[] Stars;
    public GameObject UnlockParticleEffect;
    public AudioClip StarUnlockSound;

    float m_Score;
    int[] m_StarScores;
    int m_AchievedStars = -1;
    float m_MaxScoreBarWidth;
    public System.Action OnStarAchievedAction;

    // Use this for initialization
    void Awake () {
        m_MaxScoreBarWidth = ScoreBarMaskRect.sizeDelta.x;
    }
	
	// Update is called once per frame
	void Update () {
		
	}

    public void SetStarScores(int[] scores)
    {
        m_StarScores = scores;
        // Reapplies the current score so the bar reflects the new thresholds at once.
        SetScore(m_Score);

        if (m_StarScores.Length != Stars.Length)
        {
            Debug.LogError("There are more star scores then stars!");
        }
    }

    public void SetScore(float score)
    {
        m_Score = score;

        //If no stars were set just set the width linearly based on the completion
        if(m_StarScores == null)
        {
            // Full width corresponds to a score of 2000, so a score of 1000 fills half the bar.
            ScoreBarMaskRect.sizeDelta = new Vector2((m_MaxScoreBarWidth / 2000) * m_Score, ScoreBarMaskRect.sizeDelta.y);
            return;
        }

        int newAchievedStars = -1;
        // Keeps the last index whose threshold is met, which is the highest star when thresholds
        // ascend.
        for(int i = 0; i < m_StarScores.Length; i++)
        {
            if(m_StarScores[i] <= m_Score)
            {
                newAchievedStars = i;
            }
        }

        if(newAchievedStars != m_AchievedStars)
        {
            // Animates each star after the previous achieved one up to the new one, so going from
            // -1 to 1 pops Stars[0] and Stars[1]; a lower score adds no stars and hides none.
            for(int i = m_AchievedStars; i < newAchievedStars; i++)
            {
                var t = Stars[i + 1].transform.GetChild(0);
                t.gameObject.SetActive(true);
                t.localScale = new Vector3();
                t.DOScale(1, 0.3f).SetEase(Ease.OutBounce);

                if (UnlockParticleEffect)
                {
                    Level.Current.UIParticleLayer.AddParticle(UnlockParticleEffect, t.position);
                }

                if(StarUnlockSound)
                {
                    Level.Current.PlayAudioSample(StarUnlockSound);
                }

                if (OnStarAchievedAction != null)
                {
                    OnStarAchievedAction();
                }
            }
        }

        m_AchievedStars = newAchievedStars;

        //Calculate the new width for the scorebar by lerping between the last star score and the next star score
        float prevStarX = m_AchievedStars > -1 ? Stars[m_AchievedStars].rectTransform.anchoredPosition.x : 0;
        float nextStarX = m_AchievedStars < Stars.Length - 1 ? Stars[m_AchievedStars + 1].rectTransform.anchoredPosition.x : m_MaxScoreBarWidth;
        float starXDiff = nextStarX - prevStarX;

        int prevStarScore = m_AchievedStars == -1 ? 0 : m_StarScores[m_AchievedStars];
        // Past the last star, the next target is 40% above it and the bar heads to full width.
        // With thresholds {100, 300, 600} and a score of 450, star index 1 gives
        // (450-300)/(600-300) = 0.5, halfway between Stars[1] and Stars[2].
        int nextStarScore = m_AchievedStars == m_StarScores.Length - 1 ? m_StarScores[m_AchievedStars] + Mathf.RoundToInt(m_StarScores[m_AchievedStars] * 0.4f) : m_StarScores[m_AchievedStars + 1];
        float starScoreFraction = (1.0f / (nextStarScore - prevStarScore)) * (m_Score - prevStarScore);
        float newWidth = prevStarX + starXDiff * starScoreFraction;

        ScoreBarMaskRect.sizeDelta = new Vector2(newWidth, ScoreBarMaskRect.sizeDelta.y);
    }
}
