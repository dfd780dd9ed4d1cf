/*
 * Shows one quest row: its progress, its reward, and which of three states it is in (active,
 * completed or collected). SetQuest paints the row from a Quest. CollectReward pays out the coin
 * or diamond reward, marks the quest as collected and switches the row to its collected look.
 * While the connected quest is collected, Update counts down to the next quest; once the wait is
 * over, it has the player generate quests and the dialog refresh every row. SetQuest must run
 * before Update, because Update reads the connected quest.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class QuestUI : MonoBehaviour
{
    public GameObject ActiveQuestItems;
    public Text DescriptionText;
    public Text ProgressText;
    public GameObject ProgressBar;
    public RectTransform ProgressMask;
    public Button CollectButton;
    public Image RewardTypeImage;
    public Text RewardAmountText;
    public GameObject CollectedItems;
    public Text CooldownText;
    
    [Header("Assets")] 
    public Sprite QuestCompleteBorder;
    public Sprite QuestIncompleteBorder;
    public Sprite QuestCollectedBorder;
    public Sprite CoinIcon;
    public Sprite DiamondIcon;
    
    [HideInInspector]
    public QuestOverviewDialog Dialog;
    
    private Quest m_ConnectedQuest;
    private Color m_ProgressTextColor;

// Update is called once per frame
    public void Update()
    {
        // Only collected quests show a cooldown; a negative remaining time means the wait is over.
        if (m_ConnectedQuest.CollectedReward)
        {
            long timeTill = m_ConnectedQuest.TimeTillNextQuest();
            //Check if done waiting
            if (timeTill < 0)
            {
                // Dialog.Refresh reads the player's active quests back into all rows.
                Player.Current.GenerateQuests();
                Dialog.Refresh();
            }
            else
                CooldownText.text = "Next mission available: " + GHHelper.GetTimeString(timeTill);
        }
    }

    public void SetQuest(Quest quest)
    {
        // Kept from the first call, before a completed quest recolours the progress text.
        if (m_ConnectedQuest == null)
            m_ProgressTextColor = ProgressText.color;
        m_ConnectedQuest = quest;
        
        DescriptionText.text = quest.Description;
        ProgressText.text = quest.GetProgressString();
        ProgressText.color = m_ProgressTextColor;
        // The mask width scales with progress over a 550-unit bar; at progress 0.4 the width is
        // 220.
        ProgressMask.sizeDelta = new Vector2(550f * quest.GetProgress(), ProgressMask.sizeDelta.y);

        RewardAmountText.text = quest.RewardAmount.ToString();
        // Reward types other than coins and diamonds leave the previous icon in place.
        switch (quest.RewardType)
        {
            case Quest.QuestRewardType.Coins :
                RewardTypeImage.sprite = CoinIcon;
                break;
            case Quest.QuestRewardType.Diamonds :
                RewardTypeImage.sprite = DiamondIcon;
                break;
        }
        
        //Refresh items
        ActiveQuestItems.SetActive(!quest.CollectedReward);
        CollectButton.gameObject.SetActive(quest.IsCompleted());
        CollectedItems.SetActive(quest.CollectedReward);
        
        if (quest.CollectedReward)
        {
            GetComponent<Image>().sprite = QuestCollectedBorder;
        }
        else if (quest.IsCompleted())
        {
            GetComponent<Image>().sprite = QuestCompleteBorder;
            // Completed quests only; the other states get the row's own colour back above.
            ProgressText.color = new Color(0.031f, 0.224f, 0.318f);
        }
        else
        {
            GetComponent<Image>().sprite = QuestIncompleteBorder;
        }
    }

    public void CollectReward()
    {
        // Pays the reward into the matching currency and plays floaters from the collect button's
        // position.
        if (m_ConnectedQuest.RewardType == Quest.QuestRewardType.Coins)
        {
            Player.Current.AddCoins(m_ConnectedQuest.RewardAmount, "mission", false);
            CurrencyOverview.Current.CreateCoinFloaters(CollectButton.transform.position, m_ConnectedQuest.RewardAmount);
        }
        
        if (m_ConnectedQuest.RewardType == Quest.QuestRewardType.Diamonds)
        {
            Player.Current.AddDiamonds(m_ConnectedQuest.RewardAmount, "mission", false);
            CurrencyOverview.Current.CreateDiamondFloaters(CollectButton.transform.position, m_ConnectedQuest.RewardAmount);
        }
        
        // Marking the quest as collected makes Update start its countdown.
        m_ConnectedQuest.CollectedReward = true;
        m_ConnectedQuest.CollectedTimeStamp = Game.Current.GetUnixTime();
        
        // Switches the row to the collected look directly instead of calling SetQuest.
        ActiveQuestItems.SetActive(false);
        CollectedItems.SetActive(true);
        GetComponent<Image>().sprite = QuestCollectedBorder;
        
        //Track custom event
        string eventName = "mission_completed";
        Dictionary<string, object> eventParams = new Dictionary<string, object>();
        eventParams.Add("mission", m_ConnectedQuest.Description);	
        GameAnalytics.TrackCustomEvent(eventName, eventParams);
        
        NotificationManager.AddMissionAvailableNotification();
    }
}
