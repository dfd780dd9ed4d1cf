/*
 * A modal dialog that pauses the game to show either a tutorial with an optional image or a plain
 * message, and resumes when dismissed. For a focused tutorial, a target button is reparented
 * beside the dialog's background. Clicking that button dismisses the dialog just like the okay
 * button, and dismissal returns the button to its original parent and position. Animations run on
 * unscaled time because timeScale is zero while the dialog shows. Dismissed tutorials are recorded
 * on the player and in analytics.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class TutorialDialog : MonoBehaviour
{
    public Text TutorialText;
    public Image TutorialImage;
    public Image Background;
    public RectTransform Panel;
    public Button OkayButton;
    [HideInInspector]
    public bool ShowingTutorial;

    private Tutorial m_ActiveTutorial;
    /// <summary>
    /// Alpha the background fades in to. It is read from the image on Awake, then set per tutorial
    /// to 0.4 without a focus button or 0.7 with one.
    /// </summary>
    private float m_BackgroundAlpha;
    private bool m_Seen;
    private bool m_IsMessage;
    /// <summary>
    /// Seconds the dialog has been open, counted in unscaled time because timeScale is zero while
    /// it shows. Less than one second at dismissal is reported as skipped.
    /// </summary>
    private float m_OpenTime;
    private Button m_FocusButton;
    private Transform m_OriginalButtonParent;
    private int m_OriginalSiblingIndex;

    private void Awake()
    {
        m_BackgroundAlpha = Background.color.a;
    }

    private void Update()
    {
        m_OpenTime += Time.unscaledDeltaTime;
    }

    public void ShowTutorial(Tutorial tutorial,Button focusButton,float panelOffsetX = 0,float panelOffsetY = 0)
    {
        m_FocusButton = focusButton;
        // The parent and sibling index are saved so OnOkayClick can put the button back where it
        // was in the hierarchy.
        m_OriginalButtonParent = m_FocusButton.transform.parent;
        m_OriginalSiblingIndex = m_FocusButton.transform.GetSiblingIndex();
        // Setting the parent makes the button the last child of the background's parent, so it
        // draws after the dimmed background.
        m_FocusButton.transform.parent = Background.transform.parent;
        m_FocusButton.onClick.AddListener(OnOkayClick);

        //offset if any
        Panel.anchoredPosition = new Vector2(panelOffsetX, panelOffsetY);

        ShowTutorial(tutorial);
    }

    public void ShowTutorial(Tutorial tutorial)
    {
        m_ActiveTutorial = tutorial;
        m_IsMessage = false;
        m_OpenTime = 0.0f;

        TutorialText.text = tutorial.Text;
        if(tutorial.Image)
        {
            TutorialImage.gameObject.SetActive(true);
            TutorialImage.sprite = tutorial.Image;
            TutorialImage.rectTransform.sizeDelta = tutorial.Image.rect.size;
        }
        else
        {
            TutorialImage.gameObject.SetActive(false);
        }

        // The okay button shows only without a focus button, since otherwise the focus button
        // dismisses the dialog.
        OkayButton.gameObject.SetActive(m_FocusButton == null);
        m_BackgroundAlpha = m_FocusButton == null ?  0.4f : 0.7f;

        //this is not a popup that holds a button to the bottom, reset panel pos
        if(!m_FocusButton)
        {
            Panel.anchoredPosition = new Vector2();
        }

        ShowAnimation();
    }

    public void ShowMessage(string message)
    {
        // Marks this as a message so dismissal records no tutorial. The background fades to
        // whatever alpha was last set.
        m_IsMessage = true;

        TutorialText.text = message;

        TutorialImage.gameObject.SetActive(false);

        OkayButton.gameObject.SetActive(true);
        Panel.anchoredPosition = new Vector2();

        ShowAnimation();
    }

    private void ShowAnimation()
    {
        ShowingTutorial = true;
        // Because this pauses the game with timeScale 0, both tweens use SetUpdate(true) to run on
        // unscaled time.
        Time.timeScale = 0.0f;
        Panel.localScale = new Vector3(0, 0, 0);
        Panel.DOScale(1.0f, 0.3f).SetEase(Ease.OutBounce).SetUpdate(true);
        Color c = Background.color;
        c.a = 0.0f;
        Background.color = c;
        Background.DOFade(m_BackgroundAlpha, 0.3f).SetUpdate(true);
        m_Seen = false;
    }

    public void OnOkayClick()
    {
        // Guards against double dismissal, such as a focus button click and an okay click both
        // arriving.
        if(m_Seen)
        {
            return;
        }

        Panel.DOScale(0.0f, 0.3f).SetUpdate(true);
        // Time resumes and the object deactivates only after the 0.3 s background fade completes,
        // in AfterFadeOut.
        DOTween.Sequence().Append(Background.DOFade(0f, 0.3f)).AppendCallback(AfterFadeOut).SetUpdate(true);
        m_Seen = true;

        //move back the focus button to the original parent
        if(m_FocusButton)
        {
            m_FocusButton.transform.parent = m_OriginalButtonParent;
            m_FocusButton.transform.SetSiblingIndex(m_OriginalSiblingIndex);
            // Removing the listener stops later normal clicks on the focus button from calling
            // this method.
            m_FocusButton.onClick.RemoveListener(OnOkayClick);
            m_FocusButton = null;
        }

        //only record if this is a tutorial, not a regular message
        if(!m_IsMessage && m_ActiveTutorial != null)
        {
            GameAnalytics.TrackCustomEvent("tutorial_seen", new Dictionary<string, object>()
            {
                { "tutorial", m_ActiveTutorial.Tag },
                { "skipped", m_OpenTime < 1.0f }
            });

            Player.Current.AddSeenTutorial(m_ActiveTutorial.Tag);
        }
    }

    private void AfterFadeOut()
    {
        Time.timeScale = 1.0f;
        ShowingTutorial = false;
        gameObject.SetActive(false);
    }
}
