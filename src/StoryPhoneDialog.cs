/*
 * Runs an in-game phone that slides up from below. It has a contacts screen with one row per
 * storyline and a chat screen that replays a storyline up to the player's progress. While a chat
 * is open, Update advances it over time: received messages arrive after a typing or minute delay
 * measured from the last message's timestamp, and reply messages wait for OnSendMessageClick.
 * Message views come from pools of scene objects, with the prefab objects as the first entries;
 * hidden views count as free. IncrementStory is the single step that advances progress and
 * restarts the timing.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;

public class StoryPhoneDialog : MonoBehaviour
{
    public Text PhoneTimeText;
    public Image PowerState;

    [Header("Contacts screen")]
    public GameObject ContactsScreen;
    public RectTransform ContactContentRect;
    public StoryPhoneContact ContactPrefab;
    public Color ContactEvenColor;

    [Header("Chat screen")]
    public GameObject ChatScreen;
    public RectTransform ChatContectRect;
    public ScrollRect ChatScrollRect;
    public StoryPhoneMessage ReceiveMessagePrefab;
    public StoryPhoneMessage ReplyMessagePrefab;
    public Text ChatScreenContactName;
    public Image ChatScreenContactPicture;
    public GameObject TapToContinueOverlay;
    public RectTransform TypingIndicator;
    public Text TypingIndicatorText;

    public bool Opened;

    private bool m_ContactsCreated;
    private bool m_InChatScreen;

    /// <summary>
    /// Index i holds the row for storyline i; CreateContacts relies on this when it sets row
    /// visibility.
    /// </summary>
    private List<StoryPhoneContact> m_Contacts = new List<StoryPhoneContact>();
    private List<StoryPhoneMessage> m_ReceiveMessages = new List<StoryPhoneMessage>();
    private List<StoryPhoneMessage> m_ReplyMessages = new List<StoryPhoneMessage>();

    private RectTransform m_RectTransform;

    private Storyline m_OpenedStoryLine;
    private StorylineProgress m_OpenedStoryProgress;

    private Vector2 m_OpenPosition;

    private int m_TypingDots = 1;
    private float m_TypingTimer;


    void Awake()
    {
        Player.Current.UpdateStorylineMessages();
        m_RectTransform = GetComponent<RectTransform>();

        // The template objects in the scene are the first pooled views, so they are used before
        // any clone is made.
        m_Contacts.Add(ContactPrefab);
        m_ReceiveMessages.Add(ReceiveMessagePrefab);
        m_ReplyMessages.Add(ReplyMessagePrefab);

        m_OpenPosition = m_RectTransform.anchoredPosition;
    }
        

    public void Update()
    {
        if (!Opened)
            return;

        PhoneTimeText.text = System.DateTime.Now.ToShortTimeString();
        // Unity reports -1 when the battery level is unknown, so the gauge keeps its last look. At
        // 0.5 the bar is 37.5 wide, and it turns red at 20% or less.
        if(SystemInfo.batteryLevel > 0)
        {
            PowerState.rectTransform.sizeDelta = new Vector2(75 * SystemInfo.batteryLevel, PowerState.rectTransform.sizeDelta.y);
            if(SystemInfo.batteryLevel > 0.2f)
            {
                PowerState.color = Color.green;
            }
            else
            {
                PowerState.color = Color.red;
            }
        }

        if (m_InChatScreen)
        {
            UpdateChatScreen();
        }    
    }

    public void Open()
    {
        if(!Opened)
        {
            Player.Current.UpdateStorylineMessages();

            // Slides up from y = -600 to the position saved in Awake; Close slides back to -600
            // before deactivating.
            m_RectTransform.anchoredPosition = new Vector2(m_RectTransform.anchoredPosition.x, -600);
            m_RectTransform.DOAnchorPosY(m_OpenPosition.y, 0.5f);
            Opened = true;

            CreateContacts();
            OpenContactScreen();

            Player.Current.AddSeenTutorial("story_phone");
        }
    }

    public void Close()
    {
        if(Opened)
        {
            DOTween.Sequence()
                .Append(m_RectTransform.DOAnchorPosY(-600, 0.2f))
                .AppendCallback(Deactivate);
        }
    }

    void Deactivate()
    {
        Opened = false;
        gameObject.SetActive(false);
    }

    void CreateContacts()
    {
        int contactCount = 0;
        for(int i = 0; i < StoryDatabase.GetDatabase().Storylines.Count; i++)
        {
            // Rows are built only on the first call; later calls only refresh which rows are
            // visible.
            if(!m_ContactsCreated)
            {
                StoryPhoneContact contact;
                if (i != 0)
                {
                    GameObject contactImage = Instantiate(ContactPrefab.gameObject, ContactPrefab.transform.parent);
                    contact = contactImage.GetComponent<StoryPhoneContact>();
                    // Rows at odd indexes get ContactEvenColor, so row colours alternate.
                    if(i % 2 == 1)
                    {
                        contact.gameObject.GetComponent<Image>().color = ContactEvenColor;
                    }
                    m_Contacts.Add(contact);
                }
                else
                {
                    contact = ContactPrefab;
                }

                contact.SetStoryLine(StoryDatabase.GetDatabase().Storylines[i]);
            }

            var messageIndex = Player.Current.GetStorylineProgressForContact(StoryDatabase.GetDatabase().Storylines[i].ContactName).MessageIndex;
            // A contact appears once its storyline has started, meaning MessageIndex is 0 or more.
            bool active = messageIndex >= 0;
            m_Contacts[i].gameObject.SetActive(active);

            if(active)
            {
                contactCount++;
            }

        }

        // Each visible row takes 150 units, so 3 visible contacts make the list 450 tall.
        ContactContentRect.sizeDelta = new Vector2(ContactContentRect.sizeDelta.x, contactCount  * 150);
        m_ContactsCreated = true;
    }

    public void OpenContactScreen()
    {
        m_InChatScreen = false;
        ContactsScreen.SetActive(true);
        ChatScreen.SetActive(false);

        foreach(var contact in m_Contacts)
        {
            contact.UpdateStorylineState();
        }
    }

    public void OpenChatScreen(Storyline storyline, StorylineProgress progress)
    {
        GameAnalytics.TrackCustomEvent("open_chat", new Dictionary<string, object>() {
                                           { "contact", storyline.ContactName }
                                       });

        ContactsScreen.SetActive(false);
        ChatScreen.SetActive(true);
        m_InChatScreen = true;

        // Opening a chat marks everything up to the current message as read, which clears the
        // unread badge on the contact row.
        progress.ReadMessageIndex = progress.MessageIndex;

        CleanMessageScreen();
        BuildMessageScreen(storyline, progress);
    }

    void CleanMessageScreen()
    {
        foreach(var receive in m_ReceiveMessages)
        {
            // Deactivated views become free for reuse in AddReceiveMessage and AddReplyMessage.
            receive.gameObject.SetActive(false);
        }

        foreach(var reply in m_ReplyMessages)
        {
            reply.gameObject.SetActive(false);
        }

        TypingIndicator.gameObject.SetActive(false);
    }

    void BuildMessageScreen(Storyline storyline, StorylineProgress progress)
    {
        m_OpenedStoryLine = storyline;
        m_OpenedStoryProgress = progress;

        ChatScreenContactName.text = storyline.ContactName;
        ChatScreenContactPicture.sprite = storyline.ContactPicture;

        // Shows messages 0 through MessageIndex, clamped to the list, so a progress of -1 shows
        // none.
        int maxMessages = Mathf.Min(m_OpenedStoryProgress.MessageIndex, m_OpenedStoryLine.Messages.Count - 1);
        for(int i = 0; i <= maxMessages; i++)
        {
            if (storyline.Messages[i].IsReply)
            {
                AddReplyMessage(i, storyline.Messages[i]);
            }
            else
            {
                AddReceiveMessage(i, storyline.Messages[i]);
            }
        }

        // A normalized position of 0 is the bottom of the scroll view, where the newest message
        // sits.
        ChatScrollRect.verticalNormalizedPosition = 0;

    }

    void AddReceiveMessage(int index, StoryMessage message)
    {
        StoryPhoneMessage storyMessage = null;
        foreach(var msg in m_ReceiveMessages)
        {
            if(!msg.gameObject.activeSelf)
            {
                storyMessage = msg;
                storyMessage.gameObject.SetActive(true);
                break;
            }
        }

        // No free view was found, so the prefab is cloned under the same parent and added to the
        // pool.
        if(!storyMessage)
        {
            var msgObject = Instantiate(ReceiveMessagePrefab.gameObject, ReceiveMessagePrefab.transform.parent);
            storyMessage = msgObject.GetComponent<StoryPhoneMessage>();
            m_ReceiveMessages.Add(storyMessage);
        }

        // The sibling index equals the message index, which keeps received and reply views in
        // story order inside one layout.
        storyMessage.transform.SetSiblingIndex(index);
        storyMessage.SetMessage(message, index, m_OpenedStoryProgress);
    }

    void AddReplyMessage(int index, StoryMessage message)
    {
        StoryPhoneMessage storyMessage = null;
        foreach (var msg in m_ReplyMessages)
        {
            if (!msg.gameObject.activeSelf)
            {
                storyMessage = msg;
                storyMessage.gameObject.SetActive(true);
                break;
            }
        }

        if (!storyMessage)
        {
            var msgObject = Instantiate(ReplyMessagePrefab.gameObject, ReplyMessagePrefab.transform.parent);
            storyMessage = msgObject.GetComponent<StoryPhoneMessage>();
            m_ReplyMessages.Add(storyMessage);
        }

        storyMessage.transform.SetSiblingIndex(index);
        storyMessage.SetMessage(message, index, m_OpenedStoryProgress);
    }

    void UpdateChatScreen()
    {
        TapToContinueOverlay.SetActive(false);

        if (m_OpenedStoryProgress.MessageIndex < m_OpenedStoryLine.Messages.Count - 1)
        {
            // Stops here until the player's StoryIndex reaches this message (see CanPassMessage).
            if (!CanPassMessage(m_OpenedStoryProgress.MessageIndex))
                return;

            StoryMessage currentMessage = m_OpenedStoryLine.Messages[m_OpenedStoryProgress.MessageIndex];
            StoryMessage nextMessage = m_OpenedStoryLine.Messages[m_OpenedStoryProgress.MessageIndex + 1];
            if (!nextMessage.IsReply)
            {

                UpdateTypingIndicator();

                // LastNotifyIndex makes sure each delayed message schedules only one notification.
                if(nextMessage.DelayInMinutes > 0 && m_OpenedStoryProgress.LastNotifyIndex < m_OpenedStoryProgress.MessageIndex + 1)
                {
                    NotificationManager.AddMessageNotification(m_OpenedStoryLine.ContactName, nextMessage.Message, nextMessage.DelayInMinutes);
                    m_OpenedStoryProgress.LastNotifyIndex = m_OpenedStoryProgress.MessageIndex + 1;
                }


                // Typing time is 20 units per character of the current message. It is compared
                // with DelayInMinutes * 60000 below, which treats GetUnixTime as counting
                // milliseconds.
                int typeDuration = currentMessage.Message.Length * 20;
                // The dots appear only for messages without a minute delay, once the typing time
                // has passed since the last message.
                if (nextMessage.DelayInMinutes == 0 && !TypingIndicator.gameObject.activeSelf
                    && m_OpenedStoryProgress.LastMessageTime + typeDuration <= Game.Current.GetUnixTime())
                {
                    
                    TypingIndicator.gameObject.SetActive(true);
                    StartCoroutine(ScrollToBottom());
                }

                // For a 50-character current message and a 40-character next message, the wait is
                // 1000 + 1200 = 2200; a 5-minute delay gives 300000.
                int waitTime = nextMessage.DelayInMinutes == 0 ? typeDuration + nextMessage.Message.Length * 30 : nextMessage.DelayInMinutes * 60000;
                if (m_OpenedStoryProgress.LastMessageTime + waitTime <= Game.Current.GetUnixTime())
                {
                    IncrementStory();

                    AddReceiveMessage(m_OpenedStoryProgress.MessageIndex, nextMessage);
                    StartCoroutine(ScrollToBottom());

                    TypingIndicator.gameObject.SetActive(false);
                }
            }
            else
            {
                // The next message is the player's reply, so the chat waits for
                // OnSendMessageClick.
                TapToContinueOverlay.SetActive(true);
            }
        }
    }

    public void OnSendMessageClick()
    {
        if (!CanPassMessage(m_OpenedStoryProgress.MessageIndex))
            return;

        if (m_OpenedStoryProgress.MessageIndex < m_OpenedStoryLine.Messages.Count - 1)
        {
            StoryMessage nextMessage = m_OpenedStoryLine.Messages[m_OpenedStoryProgress.MessageIndex + 1];
            // A reply is sent only from an open chat whose next message is a reply; received
            // messages still advance through UpdateChatScreen.
            if (m_InChatScreen && nextMessage.IsReply)
            {
                IncrementStory();

                AddReplyMessage(m_OpenedStoryProgress.MessageIndex, nextMessage);
                StartCoroutine(ScrollToBottom());
            }
        }
    }

    public void UpdateTypingIndicator()
    {
        m_TypingTimer -= Time.deltaTime;
        if(m_TypingTimer <= 0)
        {
            // The dot count runs 1, 2, 3 and back to 1, with one step every 0.2 s.
            m_TypingDots++;
            if (m_TypingDots > 3)
                m_TypingDots = 1;

            m_TypingTimer = 0.2f;
        }

        string dots = ".";

        switch(m_TypingDots)
        {
            case 2:
                dots = "..";
                break;
            case 3:
                dots = "...";
                break;
            default:
                dots = ".";
                break;
        }

        TypingIndicatorText.text = dots;
    }

    private IEnumerator ScrollToBottom()
    {
        // Waits until the layout includes the new message before scrolling down.
        yield return new WaitForEndOfFrame();
        ChatScrollRect.verticalNormalizedPosition = 0;
    }

    void IncrementStory()
    {
        m_OpenedStoryProgress.MessageIndex++;
        m_OpenedStoryProgress.ReadMessageIndex = m_OpenedStoryProgress.MessageIndex;
        // The timestamp is the starting point for the typing and delay waits before the next
        // message.
        m_OpenedStoryProgress.LastMessageTime = Game.Current.GetUnixTime();

        if(m_OpenedStoryProgress.MessageIndex >= m_OpenedStoryLine.Messages.Count - 1)
        {
            GameAnalytics.TrackCustomEvent("story_finish", new Dictionary<string, object>() {
                                               { "contact", m_OpenedStoryLine.ContactName }
                                           });
        }
    }

    bool CanPassMessage(int index)
    {
        if(index > 0)
        {
            StoryMessage message = m_OpenedStoryLine.Messages[index];
            // A message with a non-empty SceneToGo and a StoryAnimation blocks progress until
            // StoryIndex equals its index. Index 0 always passes.
            if(message.SceneToGo != string.Empty && message.StoryAnimation != null)
            {
                if(m_OpenedStoryProgress.StoryIndex != index)
                {
                    return false;
                }
            }
        }

        return true;
    }
}
