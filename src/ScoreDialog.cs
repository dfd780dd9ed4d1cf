/*
 * Drives the end-of-level results card. Start computes the total profit and slides the card in.
 * Update then counts the score bar up, and each star threshold the bar crosses calls
 * OnStarAchievedAction, which adds that star's bonus to the shown profit. When the count finishes,
 * the mouse-found and highscore badges may pop in. A finished rewarded video doubles m_TotalProfit
 * and switches to a reward dialog, where Update counts the profit up to the new total.
 * OnContinueClick saves once, flies coins and experience, and loads the next scene after a delay.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Advertisements;
using DG.Tweening;

public class ScoreDialog : MonoBehaviour
{
    [Header("ScoreCard")]
    public ScoreBar ScoreBar;
    public Image Background;
    public RectTransform ScoreCard;
    public Text ProfitText;
    public Image Angela;
    public GameObject DoubleRewardButton;
    public Image MouseFound;
    public Image HighscoreBatch;
    public RectTransform AdLoader;

    [Header("RewardDialog")]
    public GameObject RewardDialog;
    public Text RewardProfitText;
    public Image RewardLightRays;
    public Image RewardBadge;

    [Header("Assets")]
    public Sprite[] AngelaStates;
    public AudioClip MouseFoundClip;
    public GameObject HighScoreParticle;
    public AudioClip HighScoreSound;
    public AudioClip DoubleProfitSound;

    [HideInInspector]
    public int TotalProfit;

    /// <summary>
    /// Seconds since Start, or since a finished ad; Update counts nothing until it reaches 1.5.
    /// </summary>
    private float m_Timer;
    private float m_DisplayScore;
    /// <summary>
    /// Score added per frame, not per second, so each stretch between star thresholds takes about
    /// 30 frames.
    /// </summary>
    private float m_ScoreAddSpeed;
    private int m_DisplayProfit;
    /// <summary>
    /// Level profit plus star bonuses; doubled in HandleAdShowResult after a finished ad.
    /// </summary>
    private int m_TotalProfit;
    private int m_StarsAchieved = 0;
    private bool m_WatchedAd;
    /// <summary>
    /// Set by OnContinueClick; it blocks a second save and a late ad request.
    /// </summary>
    private bool m_ScoreAdded;
    // Use this for initialization
    void Start()
    {
        // The first stretch runs from 0 to the first threshold; if StarScores[0] is 300, the bar
        // grows by 10 per frame.
        m_ScoreAddSpeed = (Level.LevelStats.StarScores[0]) / 30.0f;
        RewardDialog.SetActive(false);

        m_TotalProfit = Level.LevelStats.Profit;
        // Star n adds n * 5, so three stars add 5 + 10 + 15 = 30.
        for (int i = 1; i <= Level.LevelStats.GetStarsAchieved(); i++)
        {
            m_TotalProfit += i * 5;
        }

        Color col = Background.color;
        col.a = 0;
        Background.color = col;
        Background.DOFade(0.6f, 1.0f);



        // Starts off-screen right, then swings through -300 and 300 before settling at 0; the
        // slide ends 1.7 s after Start.
        ScoreCard.anchoredPosition = new Vector2(1500, ScoreCard.anchoredPosition.y);
        DOTween.Sequence()
            .AppendInterval(0.5f)
            .Append(ScoreCard.DOAnchorPosX(-300, 0.4f).SetEase(Ease.OutSine))
            .Append(ScoreCard.DOAnchorPosX(300, 0.4f).SetEase(Ease.InOutSine))
            .Append(ScoreCard.DOAnchorPosX(0, 0.4f).SetEase(Ease.InOutSine));

        ScoreBar.SetStarScores(Level.LevelStats.StarScores);
        ScoreBar.OnStarAchievedAction += OnStarAchievedAction;

        m_DisplayProfit = Level.LevelStats.Profit;
        ProfitText.text = m_DisplayProfit.ToString();

        // The double-reward button is shown only if a rewarded video is ready now; otherwise the
        // missing ad is logged.
        if (Advertisement.IsReady("rewardedVideo"))
        {
            DoubleRewardButton.gameObject.SetActive(true);
        }
        else
        {
            DoubleRewardButton.gameObject.SetActive(false);
            GameAnalytics.TrackCustomEvent("video_ad_unavailable");
        }

        MouseFound.gameObject.SetActive(false);
        HighscoreBatch.gameObject.SetActive(false);
    }

    void OnStarAchievedAction()
    {
        // Reads the sprite before incrementing, so AngelaStates needs one entry per star the bar
        // can reach, starting at index 0.
        Angela.sprite = AngelaStates[m_StarsAchieved];
        Angela.rectTransform.DOPunchScale(new Vector3(0.2f, 0.2f, 0.2f), 0.3f, 10, 1);

        m_StarsAchieved++;
        // Same bonus rule as Start: star n adds n * 5, so the displayed profit ends equal to
        // m_TotalProfit. After an ad the reward count already starts from the whole bonus.
        if (!m_WatchedAd)
        {
            m_DisplayProfit += m_StarsAchieved * 5;
            ProfitText.text = m_DisplayProfit.ToString();
        }

        if (m_StarsAchieved < 3)
        {
            // Speeds the next stretch so that it also takes about 30 frames; with thresholds 300
            // and 600 the step becomes 10.
            m_ScoreAddSpeed = (Level.LevelStats.StarScores[m_StarsAchieved] - Level.LevelStats.StarScores[m_StarsAchieved - 1]) / 30.0f;
        }
    }

    // Update is called once per frame
    void Update()
    {
        m_Timer += Time.deltaTime;

        if (AdLoader.gameObject.activeSelf)
        {
            AdLoader.Rotate(0, 0, -400 * Time.deltaTime);
        }
        if (m_WatchedAd)
        {
            RewardLightRays.transform.Rotate(new Vector3(0, 0, -10 * Time.deltaTime));
        }

        // The score count waits 1.5 s for the card to fly in; after an ad the timer is reset so
        // the reward count waits too. An ad watched during the count lets the count finish first.
        if (m_Timer < 1.5f)
            return;

        if (!m_WatchedAd || m_DisplayScore < Level.LevelStats.Score)
        {
            if (m_DisplayScore < Level.LevelStats.Score)
            {
                m_DisplayScore += m_ScoreAddSpeed;
                // The bar value is clamped so the last step never overshoots the real score.
                ScoreBar.SetScore(Mathf.Min(Level.LevelStats.Score, m_DisplayScore));

                if (m_DisplayScore >= Level.LevelStats.Score)
                {
                    if (Level.LevelStats.MouseFound())
                    {
                        Level.Current.PlayAudioSample(MouseFoundClip, 1);

                        MouseFound.gameObject.SetActive(true);
                        MouseFound.transform.localScale = Vector3.zero;
                        MouseFound.transform.DOScale(1, 0.3f).SetEase(Ease.OutBounce);
                    }

                    // After an ad m_TotalProfit is already doubled, so halving it submits the
                    // un-doubled profit; for example 260 becomes 130.
                    if(Player.Current.SetHighscore(m_WatchedAd ? m_TotalProfit / 2 : m_TotalProfit))
                    {
                        HighscoreBatch.gameObject.SetActive(true);
                        HighscoreBatch.transform.localScale = Vector3.zero;
                        DOTween.Sequence().AppendInterval(0.5f).AppendCallback(()=>
                        {
                            Level.Current.UIParticleLayer.AddParticle(HighScoreParticle, HighscoreBatch.rectTransform.position, false);
                            Level.Current.PlayAudioSample(HighScoreSound, 1);
                        }).Append(HighscoreBatch.transform.DOScale(1, 0.3f).SetEase(Ease.OutBounce));
                    }
                }
            }
        }
        else
        {
            // Reward-dialog count: runs only once an ad has been watched and the score count is
            // done, adding 2 per frame. Going from 130 to 260 takes 65 frames.
            if (m_DisplayProfit < m_TotalProfit)
            {
                m_DisplayProfit = Mathf.Min(m_TotalProfit, m_DisplayProfit + 2);
                RewardProfitText.text = m_DisplayProfit.ToString();
            }
        }
    }

    public void OnDoubleRewardClick()
    {
        // Once results are saved, the doubled profit can no longer reach FinishLevel, so the ad is
        // refused.
        if (m_ScoreAdded)
            return;

        if (Advertisement.IsReady("rewardedVideo"))
        {
            var options = new ShowOptions { resultCallback = HandleAdShowResult };
            Advertisement.Show("rewardedVideo", options);

            // The card stays hidden behind a spinning loader until HandleAdShowResult brings it
            // back.
            ScoreCard.gameObject.SetActive(false);
            AdLoader.gameObject.SetActive(true);
            GameAnalytics.TrackCustomEvent("video_ad_start", new Dictionary<string, object>()
                                           {
                                               { "type", "double_profit" }
                                           });
        }
    }

    private void HandleAdShowResult(ShowResult result)
    {
        // The card comes back for every result, so a skipped or failed ad leaves the results as
        // they were.
        ScoreCard.gameObject.SetActive(true);
        AdLoader.gameObject.SetActive(false);
        switch (result)
        {
            case ShowResult.Finished:
                {
                    // The reward count starts from the old total and Update raises it to the
                    // doubled value.
                    m_DisplayProfit = m_TotalProfit;
                    RewardProfitText.text = m_DisplayProfit.ToString();

                    m_TotalProfit = m_TotalProfit * 2;
                    RewardDialog.SetActive(true);
                    RewardDialog.transform.localScale = Vector3.zero;
                    RewardBadge.transform.localScale = Vector3.zero;

                    DOTween.Sequence().Append(ScoreCard.transform.DOScale(0, 0.3f))
                        .Append(RewardDialog.transform.DOScale(1, 0.3f).SetEase(Ease.OutBounce)).AppendInterval(0.5f)
                        .AppendCallback(()=>
                        {
                            Level.Current.PlayAudioSample(DoubleProfitSound, 1);
                        }).Append(RewardBadge.transform.DOScale(1, 0.5f).SetEase(Ease.OutBounce));

                    m_WatchedAd = true;

                    // Restarts the 1.5 s wait in Update so the reward count starts after the
                    // dialog animation.
                    m_Timer = 0;

                    GameAnalytics.TrackCustomEvent("video_ad_success", new Dictionary<string, object>()
                                                   {
                                                       { "type", "double_profit" }
                                                   });
                    break;
                }
            default:
                {
                    GameAnalytics.TrackCustomEvent("video_ad_fail", new Dictionary<string, object>()
                                                   {
                                                       { "type", "double_profit" }
                                                   });
                    break;
                }
        }
    }

    public void OnContinueClick()
    {
        if (m_ScoreAdded)
            return;

        // Read before SaveAndTrackScores so the second GetPlayerLevel call below can detect a
        // level-up from this save.
        int level = Player.Current.GetPlayerLevel();
        SaveAndTrackScores();

        // Coins fly from whichever profit text is visible: the reward dialog after an ad,
        // otherwise the score card.
        if(m_WatchedAd)
        {
            CurrencyOverview.Current.CreateCoinFloaters(RewardProfitText.transform.position, m_TotalProfit);
        }
        else
        {
            CurrencyOverview.Current.CreateCoinFloaters(ProfitText.transform.position, m_TotalProfit);

        }
        

        if(level < GameValues.MaxPlayerLevel)
        {
            CurrencyOverview.Current.CreateExperienceFloaters(Input.mousePosition, Level.LevelStats.Score);
        }

        // A level-up gets 4 s instead of 2 before the scene change.
        float wait = level == Player.Current.GetPlayerLevel() ? 2.0f : 4;
        DOTween.Sequence().AppendInterval(wait)
            .AppendCallback(GoToNextScene);

        m_ScoreAdded = true;
    }

    private void GoToNextScene()
    {
        // When the player data reports exactly one finished level, the "Victoria" scene is loaded
        // instead of the map.
        if(Player.Current.GetPlayerData().LevelsFinished == 1)
        {
            Game.Current.LoadScene("Victoria", true);
        }
        else
        {
            Game.Current.LoadScene("MapScene", true);
        }
    }

    void SaveAndTrackScores()
    {
        // Sends m_TotalProfit, which is the doubled value if an ad was finished.
        Player.Current.FinishLevel(m_TotalProfit, Level.LevelStats);

        GameAnalytics.TrackCustomEvent("level_played", new Dictionary<string, object>()
                                       {
                                           { "scene", SceneManager.GetActiveScene().name },
                                           { "score", Level.LevelStats.Score },
                                           { "profit", m_TotalProfit },
                                           { "mouse_found", Level.LevelStats.MouseFound() },
                                           { "stars", Level.LevelStats.GetStarsAchieved() },
                                           { "watched_ad", m_WatchedAd }
                                       });
    }
}
