/*
 * Runs a star survey: StartQuestions hides the intro and shows the first question, SetStars
 * records a 1-to-5 score for the current question, and NextQuestion moves on until all questions
 * are done. After the last question it shows the end panel and sends every score in one analytics
 * event. Start fills m_Ratings with 5 for each question, so that score is sent for any question
 * left untouched. FinishQuestions grants 20 diamonds, then CloseQuestions marks the game as rated
 * and destroys the dialog.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class RatingDialog : MonoBehaviour
{
    public GameObject IntroPanel;
    public GameObject RatingPanel;
    public GameObject EndPanel;

    public GameObject StarsContainer;
    public Image[] Stars;

    public Text QuestionText;
    public Text LowScaleText;
    public Text HighScaleText;

    public GameObject NextQuestionButton;

    public Sprite EmptyStar;
    public Sprite FullStar;

    public RatingQuestion[] RatingQuestions;

    /// <summary>
    /// Starts at -1 so the first NextQuestion call from StartQuestions lands on question 0.
    /// </summary>
    private int m_CurrentQuestion = -1;
    private Dictionary<string, object> m_Ratings;

    // Use this for initialization
    void Start ()
    {
        m_Ratings = new Dictionary<string, object>();
        foreach(RatingQuestion r in RatingQuestions)
        {
            // Dictionary.Add throws on a repeated key, so every question needs a distinct Key.
            m_Ratings.Add(r.Key, 5);
        }
    }
	
	// Update is called once per frame
	void Update ()
    {
	}

    public void StartQuestions()
    {
        NextQuestionButton.SetActive(false);
        IntroPanel.SetActive(false);
        RatingPanel.SetActive(true);

        NextQuestion();
    }

    public void NextQuestion()
    {
        m_CurrentQuestion++;

        // Reaching Length means every question has been shown; with 3 questions, the fourth call
        // ends the survey.
        if(m_CurrentQuestion == RatingQuestions.Length)
        {
            RatingPanel.SetActive(false);
            EndPanel.SetActive(true);

            GameAnalytics.TrackCustomEvent("rating", m_Ratings);
        }
        else
        {
            NextQuestionButton.SetActive(false);
            foreach (Image s in Stars)
                s.sprite = EmptyStar;

            QuestionText.text = RatingQuestions[m_CurrentQuestion].Question;
            LowScaleText.text = RatingQuestions[m_CurrentQuestion].LowScale;
            HighScaleText.text = RatingQuestions[m_CurrentQuestion].HighScale;
        }
    }

    public void SetStars(int index)
    {
        NextQuestionButton.SetActive(true);

        // Stars needs at least five images. The index is zero-based, so tapping index 2 fills
        // stars 0 to 2 and stores a score of 3.
        for (int i = 0; i < 5; i++)
        {
            if(i <= index)
            {
                Stars[i].sprite = FullStar;
            }
            else
            {
                Stars[i].sprite = EmptyStar;
            }
        }

        m_Ratings[RatingQuestions[m_CurrentQuestion].Key] = index + 1;
    }

    public void CloseQuestions()
    {
        Player.Current.GetPlayerData().RatedGame = true;
        Destroy(gameObject);
    }

    public void FinishQuestions()
    {
        Player.Current.AddDiamonds(20, "rating", false);
        CurrencyOverview.Current.CreateDiamondFloaters(Input.mousePosition, 20);

        CloseQuestions();
    }
}
