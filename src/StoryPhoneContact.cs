/*
 * Fills one contact row in the story phone from a storyline and the player's progress for that
 * contact's name: picture, name, latest message text and an unread badge. Clicking the row hands
 * both objects to StoryPhoneDialog to open the chat.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class StoryPhoneContact : MonoBehaviour
{
    public Image ContactPicture;
    public Text ContactName;
    public Text LastMessage;
    public GameObject UnreadIndicator;
    public Text UnreadIndicatorText;

    public StoryPhoneDialog StoryDialog;

    private Storyline m_Storyline;
    private StorylineProgress m_StoryProgress;

    public void SetStoryLine(Storyline storyline)
    {
        m_Storyline = storyline;
        m_StoryProgress = Player.Current.GetStorylineProgressForContact(m_Storyline.ContactName);

        ContactPicture.sprite = m_Storyline.ContactPicture;
        ContactName.text = m_Storyline.ContactName;

        UpdateStorylineState();
    }

    public void UpdateStorylineState()
    {
        // The index is clamped into the message list, so a contact with no progress (-1) shows
        // message 0; with 8 messages, index 10 shows message 7.
        LastMessage.text = m_Storyline.Messages[Mathf.Max(0, Mathf.Min(m_StoryProgress.MessageIndex, m_Storyline.Messages.Count - 1))].Message;
        // Messages reached but not yet read. A count of zero or less hides the badge.
        int unreadCount = m_StoryProgress.MessageIndex - m_StoryProgress.ReadMessageIndex;
        UnreadIndicator.SetActive(unreadCount > 0);
        UnreadIndicatorText.text = unreadCount.ToString();
    }

    public void OnContactClick()
    {
        StoryDialog.OpenChatScreen(m_Storyline, m_StoryProgress);
    }
}
