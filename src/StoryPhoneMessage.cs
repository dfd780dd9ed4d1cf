/*
 * A row in the story phone that shows a story message's text. When the message names a scene, a
 * visit button loads that scene with its story animation. Visiting a message further ahead than
 * the player's story progress first advances that progress to the message's index.
 */
using UnityEngine;
using UnityEngine.UI;

public class StoryPhoneMessage : MonoBehaviour
{
    public Text MessageText;
    public GameObject VisitButton;
    public GameObject FameStar;
    public Text FamePriceText;

    private StorylineProgress m_Progress;
    private StoryMessage m_Message;
    private int m_MessageIndex;

    public void SetMessage(StoryMessage message,int messageIndex,StorylineProgress progress)
    {
        m_Message = message;
        m_MessageIndex = messageIndex;
        m_Progress = progress;

        MessageText.text = message.Message;

        // A scene to visit hides the fame star and price. Otherwise only the visit button is
        // hidden, and the fame widgets keep whatever state they already had.
        if(message.SceneToGo != string.Empty)
        {
            VisitButton.SetActive(true);
            FameStar.SetActive(false);
            FamePriceText.gameObject.SetActive(false);
        } else
        {
            VisitButton.SetActive(false);
        }
    }

    //an visit button button clicked, load the next scene in the story
    public void OnVisitClick()
    {
        //only visit if this story has a scene to visit
        if(m_Message != null && m_Message.SceneToGo != string.Empty && m_Message.StoryAnimation != null)
        {
            // Earlier or current messages replay without changing progress; a later message moves
            // StoryIndex forward before loading.
            if(m_Progress.StoryIndex >= m_MessageIndex)
            {
                Game.Current.LoadAnimationScene(m_Message.SceneToGo, m_Message.StoryAnimation, true);
            }
            else
            {
                m_Progress.StoryIndex = m_MessageIndex;
                Game.Current.LoadAnimationScene(m_Message.SceneToGo, m_Message.StoryAnimation, true);
            }
        }
    }
}
