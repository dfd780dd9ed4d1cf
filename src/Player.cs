using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using DG.Tweening;
public class Player 
{
	public PlayerData GetPlayerData() { return m_Data; }

	public static Player Current;

	//Player data, which will be serialized to file
	private PlayerData m_Data = new PlayerData();

	private DisplayInt m_Coins;
	private DisplayInt m_Diamonds;

	private long m_DayWaitLength = Debug.isDebugBuild ? 300000 : 900000;

	public bool IsNewPlayer;

	/// <summary>
	/// Load must come before patching and quest generation, which act on loaded data. The
	/// first-start check reads GameStartCount before this session increments it.
	/// </summary>
	public Player()
	{
		Current = this;
		Load();
		PatchPlayerData();
		GenerateQuests();
		if(m_Data.GameStartCount == 0)
		{
			OnFirstStart();
		}
		m_Data.GameStartCount++;
	}

	public void OnFirstStart()
	{
		IsNewPlayer = true;
        System.Random random = new System.Random();
		// Random.Next excludes the upper bound, so the group is 1 to 99.
		m_Data.ABGroup = random.Next(1, 100);

		// The first-start event is sent half a second later through a DOTween sequence.
		DOTween.Sequence().AppendInterval(0.5f).AppendCallback(SendFirstStartEvent);
	}

    private void SendFirstStartEvent()
    {
        string name = "first_start";

        Dictionary<string, object> designParams = new Dictionary<string, object>();
        designParams.Add("ab_group", m_Data.ABGroup);
        designParams.Add("installer_name", Application.installerName);
        designParams.Add("platform", Application.platform);
        designParams.Add("system_language", Application.systemLanguage);
        designParams.Add("game_version", Application.version);
        // Counts as genuine when the platform cannot check.
        designParams.Add("genuine", Application.genuineCheckAvailable ? Application.genuine : true);
        designParams.Add("device", SystemInfo.deviceModel);
        designParams.Add("operating_system", SystemInfo.operatingSystem);

        GameAnalytics.TrackCustomEvent(name,designParams);
    }

    public void SendGameStartEvent()
    {
        // Sent at most once per Player instance.
        if(m_SendGameStartEvent)
        {
            return;
        }
        if(IsNewPlayer)
        {
            // The first start time is set on the first session's game start, so that session's
            // retention day is 0.
            m_Data.FirstGameStartTime = Game.Current.GetUnixTime();
        }

        string name = "app_opened";

        Dictionary<string, object> designParams = new Dictionary<string, object>();
        designParams.Add("open_count", m_Data.GameStartCount);
        designParams.Add("retention_day", GetRetentionDay());
        designParams.Add("diamonds", m_Data.Diamonds);
        designParams.Add("coins", m_Data.Coins);
        designParams.Add("version", Application.version);

        GameAnalytics.TrackCustomEvent(name,designParams);

        m_SendGameStartEvent = true;
    }

    private bool m_SendGameStartEvent;

	public void Update()
	{

	}

	//Serialization save
	public void Save()
	{
		// Only real values are saved; pending display amounts are not.
		m_Data.Coins = m_Coins.GetRealValue();
		m_Data.Diamonds = m_Diamonds.GetRealValue();
		// FileMode.Create truncates an existing save before writing.
		FileStream stream = new FileStream(Application.persistentDataPath + "/PlayerProfile.sav", FileMode.Create);
		BinaryFormatter formatter = new BinaryFormatter();
		formatter.Serialize(stream,m_Data);
		stream.Close();
	}

	//Serialization load
	public void Load()
	{
		if (File.Exists(Application.persistentDataPath + "/PlayerProfile.sav")) 
		{
			FileStream stream = new FileStream(Application.persistentDataPath + "/PlayerProfile.sav", FileMode.Open);
			BinaryFormatter formatter = new BinaryFormatter ();
            try {
			// If deserializing fails, m_Data keeps what it held before: on the first load that is
			// a fresh default profile.
			m_Data = (PlayerData)(formatter.Deserialize (stream));
            }
            catch(System.Runtime.Serialization.SerializationException e)
            {
                GameAnalytics.TrackCustomEvent("load_profile_failed",new Dictionary<string, object>(){{"message",e.Message}});
            }
			stream.Close ();
		} 
		// Display values are rebuilt from the loaded totals, so shown and real amounts start
		// equal.
		m_Coins = new DisplayInt(m_Data.Coins);
		m_Diamonds = new DisplayInt(m_Data.Diamonds);
	}

    public void Reset()
    {
        m_Data = new PlayerData();
        m_Data.FirstGameStartTime = Game.Current.GetUnixTime();
        m_Coins = new DisplayInt(m_Data.Coins);
		m_Diamonds = new DisplayInt(m_Data.Diamonds);
        // Reset also cancels all scheduled local notifications and sets the first start time to
        // now.
        NPBinding.NotificationService.CancelAllLocalNotification();
        GenerateQuests();
        UpdateStorylineMessages();
    }

    //Get the day about how long ago first start happened
    public int GetRetentionDay()
    {
        // GetUnixTime is treated as milliseconds. Days are whole UTC days since the epoch: a first
        // start at day 1.5 and now at day 3.2 gives 3 - 1 = 2.
        int firstStartDay = Mathf.FloorToInt(m_Data.FirstGameStartTime / 86400000L);
        int todayDay = Mathf.FloorToInt(Game.Current.GetUnixTime() / 86400000L);
        return todayDay - firstStartDay;
    }

    #region RESOURCES

	//Give coins to the player. Display tells that the UI gets updated
	public void AddCoins(int amount, string source, bool display = true)
	{
		m_Coins.AddReal(amount);
		if(display)
			m_Coins.AddDisplay(amount);

        Dictionary<string, object> designParams = new Dictionary<string, object>();
        designParams.Add("source", source);
        designParams.Add("amount", amount);
        GameAnalytics.TrackCustomEvent("coins_gained",designParams);
    }
    
    public void AddDisplayCoins(int amount)
    {
        m_Coins.AddDisplay(amount);
    }

	//Get coins the player has
	public int GetCoins(bool display = false)
	{
		if(display)
			return m_Coins.GetDisplayValue();
		else
			return m_Coins.GetRealValue();
	}

    //Reduce coins from the player
    public bool ReduceCoins(int amount, string source, Dictionary<string, object> trackingParams = null)
    {
        // Nothing is taken when the balance is short. The caller's dictionary is reused and must
        // not already hold "source" or "amount", since Dictionary.Add throws on a duplicate key.
        if(amount <= m_Coins.GetRealValue())
        {
            m_Coins.ReduceValues(amount);
			if(trackingParams == null)
				trackingParams = new Dictionary<string, object>();
            trackingParams.Add("source", source);
            trackingParams.Add("amount", amount);
			GameAnalytics.TrackCustomEvent("coins_used",trackingParams);
            return true;
        }

        return false;
    }

	//Give diamonds to the player. Display tells that the UI gets updated
	public void AddDiamonds(int amount, string source, bool display = true)
	{
		m_Diamonds.AddReal(amount);
		if(display)
			m_Diamonds.AddDisplay(amount);

        Dictionary<string, object> designParams = new Dictionary<string, object>();
        designParams.Add("source", source);
        designParams.Add("amount", amount);
        GameAnalytics.TrackCustomEvent("diamonds_gained",designParams);
    }
    
    public void AddDisplayDiamonds(int amount)
    {
        m_Diamonds.AddDisplay(amount);
    }

	//Get diamonds the player has
	public int GetDiamonds(bool display = false)
	{
		if(display)
			return m_Diamonds.GetDisplayValue();
		else
			return m_Diamonds.GetRealValue();
	}

    //Reduce diamonds from the player
    public bool ReduceDiamond(int amount, string source, Dictionary<string, object> trackingParams = null)
    {
        // The same rules as ReduceCoins apply: no partial spend, and the tracking dictionary must
        // lack "source" and "amount".
        if(amount <= m_Diamonds.GetRealValue())
        {
            m_Diamonds.ReduceValues(amount);
			if(trackingParams == null)
				trackingParams = new Dictionary<string, object>();
            trackingParams.Add("source", source);
            trackingParams.Add("amount", amount);
			GameAnalytics.TrackCustomEvent("diamonds_used",trackingParams);
            return true;
        }

        return false;
    }

    public int GetPlayerLevel()
    {
        return m_Data.PlayerLevel;
    }

    public int GetPlayerExperience()
    {
        return m_Data.Experience;
    }

    public void AddPlayerExperience(int amount)
    {
        if(m_Data.PlayerLevel < GameValues.MaxPlayerLevel)
        {
            m_Data.Experience += amount;
            // Leftover experience carries over and can give several levels at once. With
            // ExperiencePerLevel 100, level 1 plus 250 gives level 2 with 150 left, since level 3
            // needs 200.
            while(m_Data.PlayerLevel < GameValues.MaxPlayerLevel && m_Data.Experience >= GetExperienceRequiredForLevel(m_Data.PlayerLevel + 1))
            {
                m_Data.PlayerLevel++;
                // The cost taken is that of the level just reached, read after the increment.
                m_Data.Experience -= GetExperienceRequiredForLevel(m_Data.PlayerLevel);
                GameAnalytics.TrackCustomEvent("level_up",new Dictionary<string, object>(){{"level",m_Data.PlayerLevel}});
            }
        }
        else
        {
            // At the maximum level, gained experience is dropped and the count stays at 0.
            m_Data.PlayerLevel = GameValues.MaxPlayerLevel;
            m_Data.Experience = 0;
        }
    }

    public int GetExperienceRequiredForLevel(int level)
    {
        return (level - 1) * GameValues.ExperiencePerLevel;
    }

    //Sync player's coins and diamonds that are being displayed so that they are equal to real values.
    public void SyncDisplayValues()
    {
        m_Coins.Sync();
        m_Diamonds.Sync();
    }
    #endregion

    #region TRACKING
    public void FinishLevel(int moneyEarned, LevelStatistics statistics)
    {
        //Player earns money equal to profit made scaled by auto balance level plus exp for level progression
        AddCoins(moneyEarned, "level_played", false);
        AddPlayerExperience(statistics.Score);
        m_Data.LevelsFinished++;
        //Auto-balance level
        //If the player gets a three star then they should find things harder than before for a while, so increase the auto balance level
        //If the player gets less stars then auto-balance level decreases, but limit it to 80%, so the player doesn't find stores too easy after fails.
        if(statistics.GetStarsAchieved() == 3)
        {
            m_Data.AutoBalanceLevel += GameValues.AutoBalanceWinDifference;
        }
        else
        {
            // A loss lowers the level but never below 0.8; a three-star win raises it with no cap.
            m_Data.AutoBalanceLevel = Mathf.Max(0.8f, m_Data.AutoBalanceLevel + GameValues.AutoBalanceLoseDifference);
        }
    }
    #endregion


    #region STORE
    public ScenePlacementConfiguration GetStoreConfiguration(string storeName)
    {
        // A missing store gets a new entry, so this never returns null.
        foreach(ScenePlacementConfiguration configuration in m_Data.ScenePlacementConfiguration)
        {
            if(configuration.GetStoreName() == storeName)
            {
                return configuration;
            }
        }
        ScenePlacementConfiguration newStore = new ScenePlacementConfiguration(storeName);
        m_Data.ScenePlacementConfiguration.Add(newStore);
        return newStore;
    }
    #endregion

    #region QUESTS
    //Generate quests (removes redundant quests and fills quests that are missing)
    //GenerateQuests is called when the game starts and after Quest UI is closed.
    public void GenerateQuests()
    {
        int easyProcessed = 0;
        int hardProcessed = 0;

        //Process existing quests and remove redundant quests
        for(int i=m_Data.ActiveQuests.Count-1;i>=0;i--)
        {
            if(m_Data.ActiveQuests[i].IsRedundant())
            {
                m_Data.ActiveQuests.Remove(m_Data.ActiveQuests[i]);
            }
            else
            {
                if(m_Data.ActiveQuests[i].Difficulty == Quest.QuestDifficulty.Easy)
                {
                    easyProcessed++;
                }
                else
                {
                    // Any quest that is not Easy counts toward the single hard slot.
                    hardProcessed++;
                }
            }
        }

        //Quest structure: 2x Easy, 1x Hard
        while(easyProcessed < 2)
        {
            Quest quest = new Quest(QuestDatabase.GetDatabase().EasyQuests[UnityEngine.Random.Range(0, QuestDatabase.GetDatabase().EasyQuests.Count)]);
            if(!m_Data.ActiveQuests.Contains(quest) && quest.MinimumGameplaysRequired <= m_Data.LevelsFinished)
            {
                quest.StartQuest(Quest.QuestDifficulty.Easy);
                m_Data.ActiveQuests.Add(quest);
                easyProcessed++;
            }
        }
        while(hardProcessed < 1)
        {
            Quest quest = new Quest(QuestDatabase.GetDatabase().HardQuests[UnityEngine.Random.Range(0, QuestDatabase.GetDatabase().HardQuests.Count)]);
            if(!m_Data.ActiveQuests.Contains(quest) && quest.MinimumGameplaysRequired <= m_Data.LevelsFinished)
            {
                quest.StartQuest(Quest.QuestDifficulty.Hard);
                m_Data.ActiveQuests.Add(quest);
                hardProcessed++;
            }
        }
    }

    public int GetAmountOfCompletedUncollectedQuests()
    {
        int completed = 0;
        foreach(Quest quest in m_Data.ActiveQuests)
        {
            if(quest.IsCompleted() && !quest.CollectedReward)
            {
                completed++;
            }
        }
        return completed;
    }

    public void QuestTrigger(QuestTrigger triggerType, int progressAmount, List<string> filter)
    {
        foreach(Quest quest in m_Data.ActiveQuests)
        {
            quest.OnQuestTrigger(triggerType, progressAmount, filter);
        }
    }
    public void QuestTrigger(QuestTrigger triggerType, int progressAmount = 1, string filter = "")
    {
        foreach(Quest quest in m_Data.ActiveQuests)
        {
            quest.OnQuestTrigger(triggerType, progressAmount, filter);
        }
    }

    #endregion

    #region PRODUCTS/ORDERS
    //Returns true if the item has been purchased before
    public bool HasPurchasedProduct(PlacementItem item)
    {
        return m_Data.PurchasedProducts.Contains(item.name);
    }

    //Places an order for a item, gives delivery time
    public PendingOrder AddPurchasedProduct(PlacementItem item)
    {
        // The name is added on every purchase, so repeats appear more than once.
        m_Data.PurchasedProducts.Add(item.name);
        long deliveryTimestamp = Game.Current.GetUnixTime() + item.GetDeliveryTimeMS();
        PendingOrder order = new PendingOrder(item.name, UnityEngine.SceneManagement.SceneManager.GetActiveScene().name, deliveryTimestamp);
        // An order is stored, and a notification set, only when delivery lies in the future; an
        // instant delivery is returned without being kept.
        if(deliveryTimestamp > Game.Current.GetUnixTime())
        {
            order.NotificationID = NotificationManager.AddDeliveryNotification(item, true);
            m_Data.PendingOrders.Add(order);
        }
        return order;
    }

    //Returns pending information of the item order, returns null if there is no order
    public PendingOrder GetPendingOrder(PlacementItem item)
    {
        // Returns the first order whose name matches.
        foreach(PendingOrder pendingOrder in m_Data.PendingOrders)
        {
            if(pendingOrder.ProductName == item.name)
            {
                return pendingOrder;
            }
        }
        return null;
    }

    //Gets all pending orders
    public List<PendingOrder> GetPendingOrders()
    {
        return m_Data.PendingOrders;
    }

    //Returns true if the item is being delivered
    public bool IsOrderPending(PlacementItem item)
    {
        foreach(PendingOrder pendingOrder in m_Data.PendingOrders)
        {
            if(pendingOrder.ProductName == item.name)
            {
                return true;
            }
        }
        return false;
    }

    public bool HasUnpackedProductsInScene(string sceneName)
    {
        long currentTime = Game.Current.GetUnixTime();
        foreach(PendingOrder order in m_Data.PendingOrders)
        {
            if(order.PurchasedSceneName == sceneName && order.DeliveryTime <= currentTime)
            {
                return true;
            }
        }
        return false;
    }

    //Returns the remaining pending time in milliseconds
    public long GetOrderPendingTimeMS(PlacementItem item)
    {
        // Negative once delivered; with no order, GetDeliveryTime returns 0 and this gives minus
        // the current time.
        return GetDeliveryTime(item) - Game.Current.GetUnixTime();
    }

    //Returns delivery time in milliseconds
    public long GetDeliveryTime(PlacementItem product)
    {
        foreach(PendingOrder pendingOrder in m_Data.PendingOrders)
        {
            if(pendingOrder.ProductName == product.name)
            {
                return pendingOrder.DeliveryTime;
            }
        }
        return 0;
    }

    //Removes pending order for an item
    public void FinishOrder(PlacementItem item)
    {
        foreach(PendingOrder pendingOrder in m_Data.PendingOrders)
        {
            if(pendingOrder.ProductName == item.name)
            {
                // The break is required: removing during the foreach would break the enumerator on
                // the next step.
                m_Data.PendingOrders.Remove(pendingOrder);
                break;
            }
        }
    }

    //Reduces delivery time for an item
    public void ReduceDeliveryTime(PlacementItem item, long amount)
    {
        // No break, so every order with this product name is shortened.
        foreach(PendingOrder pendingOrder in m_Data.PendingOrders)
        {
            if(pendingOrder.ProductName == item.name)
            {
                //Get old notification and change the time
                pendingOrder.DeliveryTime -= amount;
                // The old notification is always cancelled; a new one is set only if delivery is
                // still in the future.
                NotificationManager.CancelNotification(pendingOrder.NotificationID);
                //If new delivery time is in the future, add a new notification
                if(pendingOrder.DeliveryTime > Game.Current.GetUnixTime())
                {
                    pendingOrder.NotificationID = NotificationManager.AddDeliveryNotification(item, pendingOrder.DeliveryTime, false);
                }
            }
        }
    }

    public bool HasTruckAvailable()
    {
        int availableTrucks = 0; 
        // Counts orders still in transit, each taking a truck; a truck is free while fewer are in
        // transit than owned.
        foreach(PendingOrder pendingOrder in m_Data.PendingOrders)
        {
            if(pendingOrder.DeliveryTime > Game.Current.GetUnixTime())
            {
                availableTrucks++;
            }
        }

        return (availableTrucks < m_Data.DeliveryTruckCount);
    }

    public int GetDeliveryTruckPrice()
    {
        // Owning one truck means the next costs the first price; every later truck costs the
        // second.
        if(m_Data.DeliveryTruckCount == 1)
        {
            return GameValues.DeliveryTruckPriceFirst;
        }
        else
        {
            return GameValues.DeliveryTruckPriceSecond;
        }
    }

    public bool HasDeliveryForScene(string sceneName)
    {
        foreach(PendingOrder pendingOrder in m_Data.PendingOrders)
        {
            if(pendingOrder.PurchasedSceneName == sceneName && pendingOrder.DeliveryTime <= Game.Current.GetUnixTime())
            {
                return true;
            }
        }
        return false;
    }

    public List<PendingOrder> GetPendingDeliveriesForScenes(string sceneName)
    {
        List<PendingOrder> deliveredOrders = new List<PendingOrder>();
        foreach(PendingOrder pendingOrder in m_Data.PendingOrders)
        {
            if(pendingOrder.PurchasedSceneName == sceneName && pendingOrder.DeliveryTime <= Game.Current.GetUnixTime())
            {
                deliveredOrders.Add(pendingOrder);
            }
        }
        return deliveredOrders;
    }
    #endregion

    #region STORYLINE
    public StorylineProgress GetStorylineProgressForContact(string contact)
    {
        foreach(StorylineProgress storyProgress in m_Data.StoryProgress)
        {
            if(storyProgress.ContactName == contact)
            {
                return storyProgress;
            }
        }
        // Progress is created on first request, so every storyline contact gets an entry.
        StorylineProgress story = new StorylineProgress(contact);
        m_Data.StoryProgress.Add(story);
        return story;
    }

    //Based on storproress update what messages are available and what story animations are available 
    public void UpdateStorylineMessages()
    {
        long currentTimestamp = Game.Current.GetUnixTime();

        foreach(Storyline storyline in StoryDatabase.GetDatabase().Storylines)
        {
            StorylineProgress storyProgress = GetStorylineProgressForContact(storyline.ContactName);
            int messageToProcess = storyProgress.MessageIndex + 1;
            //Schedule notice if message and delay after is other than 0 (if both are 0, no need to schedule)
            //Schedule only single notification at a time, and schedule notification when message becomes available from the story line
            if(messageToProcess < storyline.Messages.Count && storyline.Messages[messageToProcess].DelayInMinutes > 0 && storyProgress.LastNotifyIndex < messageToProcess)
            {
                // Minutes left until the next message; the elapsed milliseconds are divided as
                // whole numbers first. Example: a 30-minute delay with 12 minutes gone schedules
                // in 18. The result is negative when the message is overdue.
                int timeLeft = storyline.Messages[messageToProcess].DelayInMinutes - Mathf.RoundToInt((currentTimestamp - storyProgress.LastMessageTime) / 60000);
                NotificationManager.AddMessageNotification(storyline.ContactName, storyline.Messages[messageToProcess].Message, timeLeft);
                storyProgress.LastNotifyIndex = messageToProcess;
            }

            // Advances through consecutive due messages, stopping at a reply, a message with a
            // story animation, or one whose delay has not passed. Every delay is counted from the
            // same LastMessageTime, which this loop never moves.
            while(true)
            {
                if(messageToProcess < storyline.Messages.Count
                    && !storyline.Messages[messageToProcess].IsReply
                    && storyline.Messages[messageToProcess].StoryAnimation == null)
                {
                    if(storyProgress.LastMessageTime + (storyline.Messages[messageToProcess].DelayInMinutes * 60000) <= currentTimestamp)
                    {
                        storyProgress.MessageIndex = messageToProcess;
                        messageToProcess++;
                        if(messageToProcess == storyline.Messages.Count)
                        {
                            GameAnalytics.TrackCustomEvent("story_finish",new Dictionary<string, object>(){{"contact", storyline.ContactName}});
                        }
                    }
                    else
                    {
                        break;
                    }
                }
                else
                {
                    break;
                }
            }
        }
    }
    public int GetTotalUnreadMessages()
    {
        UpdateStorylineMessages();
        int totalMessages = 0;

        foreach(Storyline storyline in StoryDatabase.GetDatabase().Storylines)
        {
            StorylineProgress storyProgress = GetStorylineProgressForContact(storyline.ContactName);
            // Both indices start at -1, so a fresh storyline counts 0 unread.
            totalMessages += (storyProgress.MessageIndex - storyProgress.ReadMessageIndex);
        }

        return totalMessages;
    }
    #endregion

    #region TUTORIALS
    public bool HasSeenTutorial(string tutorialTag)
    {
        return m_Data.TutorialsSeen.Contains(tutorialTag);
    }

    public void AddSeenTutorial(string tutorialTag)
    {
        if(!HasSeenTutorial(tutorialTag))
        {
            m_Data.TutorialsSeen.Add(tutorialTag);
        }
    }
    #endregion

    #region DAILY BONUS
    public bool HasDailyReward()
    {
		// Needs more than one finished level and fewer than 5 rewards collected, and gives at most
		// one per retention day. The initial -1 lets day 0 qualify.
		return (m_Data.LevelsFinished > 1 && m_Data.DailyRewardsCollected < 5 && m_Data.LastDailyRewardCollectedDay < GetRetentionDay());
    }

    public void CollectedDailyReward()
    {
        m_Data.DailyRewardsCollected++;
        m_Data.LastDailyRewardCollectedDay = GetRetentionDay();
    }
    #endregion

    #region AUTO BALANCE
    public float GetAutoBalanceLevel()
    {
        return m_Data.AutoBalanceLevel;
    }
    #endregion

    #region HIGHSCORE
    public bool SetHighscore(int score)
    {
        if(score > m_Data.HighScore)
        {
            m_Data.HighScore = score;
            return true;
        }
        return false;
    }
    #endregion

	#region NEWS MESSAGE
	//Returns news message that has not been seen yet (e.g. it has been updated from news message), otherwise returns string.Empty.
	public string GetNewsMessage()
	{
		// Messages of 10 characters or fewer count as no news.
		if(GameValues.NewsMessage.Length > 10 && GameValues.NewsMessage != m_Data.LastSeenNewsMessage)
		{
			return GameValues.NewsMessage;
		}
		return string.Empty;
	}

	public void SetLatestSeenNewsMessage(string newsMessage)
	{
		m_Data.LastSeenNewsMessage = newsMessage;
	}
	#endregion

    public void PatchPlayerData()
    {
		// Patch steps build on each other: an old save runs every step above its version, in
		// order. A new step needs a higher CurrentPlayerDataVersion and its own block.
		if(m_Data.PlayerDataVersion == PlayerData.CurrentPlayerDataVersion)
		{
			return;
		}
		if(m_Data.PlayerDataVersion < 1)
		{
			
			if(HasSeenTutorial("edit_shop"))
			{
				AddSeenTutorial("edit_placement");
				AddSeenTutorial("purchase_item");
				AddSeenTutorial("first_purchase");
				AddSeenTutorial("first_speedup");
			}
		}
		if(m_Data.PlayerDataVersion < 2)
		{
			if(m_Data.LevelsFinished > 10)
			{
				m_Data.PlayerLevel = 3;
			}
			else if(m_Data.LevelsFinished > 5)
			{
				m_Data.PlayerLevel = 2;
			}
			else
			{
				m_Data.PlayerLevel = 1;
			}
		}
		m_Data.PlayerDataVersion = PlayerData.CurrentPlayerDataVersion;
    }
}

//Save file data
[System.Serializable]
public class PlayerData
{
	public long FirstGameStartTime; //When was the game started for the first time (unix time).
	public int ABGroup; //AB group number, which determines if the player counts into a/b group (now / a>>b) or  c group ( always / a == b check main menu code)
	public int GameStartCount;
	/// <summary>
	/// New profiles start at the current version, so patches run only for loaded older saves.
	/// </summary>
	public int PlayerDataVersion = CurrentPlayerDataVersion; //Used for patching player data.
	public int LevelsFinished;
	public int HighScore; //Highscore is score achieved in testing.
	public bool RatedGame; //Has the player rated the game or not (store rating).
	public int Experience;

	public int Coins = 800;
	public int Diamonds = 70;
	public int DeliveryTruckCount = 1; //How many trucks player has purchased.
	public int PlayerLevel = 1; //User level for gaining more exp
    public int DailyRewardsCollected;
	/// <summary>
	/// Starts at -1 so a reward can be collected on retention day 0.
	/// </summary>
	public int LastDailyRewardCollectedDay = -1;

	public string LastSeenNewsMessage;

    public float AutoBalanceLevel = 0.9f; //Auto-balance function (changes store balance in-game based on player win/lose history).

	public string DailyBonusNotificationId;
	
	/// <summary>
	/// BinaryFormatter stores fields by name, so renaming or retyping a field here affects loading
	/// of existing saves.
	/// </summary>
	public List<ScenePlacementConfiguration> ScenePlacementConfiguration = new List<ScenePlacementConfiguration>(); //Item placement configurations for stores.
	public List<string> GlobalUpgradeEffects = new List<string>(); //Global effects is an extremely simple method to have effects that don't require per shop basis like staff or video advertisement
	public List<Quest> ActiveQuests = new List<Quest>(); //Current quests that are going on
	public List<PendingOrder> PendingOrders = new List<PendingOrder>(); //Placed item orders and delivery times, also has the scene name to tell where the delivery was ordered from.
	public List<string> PurchasedProducts = new List<string>(); //Previously purchased products, if they're not located in store already.
	public List<StorylineProgress> StoryProgress = new List<StorylineProgress>(); //All storyline progresses of each storyline
	public List<string> TutorialsSeen = new List<string>();

	/// <summary>
	/// Static, so BinaryFormatter does not write it; only the per-profile PlayerDataVersion is
	/// stored.
	/// </summary>
	public static int CurrentPlayerDataVersion = 2;
}

//Configuration of a single scene
[System.Serializable]
public class ScenePlacementConfiguration
{
	private string m_StoreName;
	private List<PlacementConfiguration> m_PlacementConfigurations = new List<PlacementConfiguration>();

	public ScenePlacementConfiguration(string storeName)
	{
		m_StoreName = storeName;
	}

	public string GetStoreName()
	{
		return m_StoreName;
	}

	/// <summary>
	/// A missing placement gets an empty configuration, added by placement name.
	/// </summary>
	public PlacementConfiguration GetPlacementConfiguration(Placement placement)
	{
		foreach(PlacementConfiguration placementConfiguration in m_PlacementConfigurations)
		{
			if(placementConfiguration.GetPlacementName() == placement.name)
			{
				return placementConfiguration;
			}
		}
		PlacementConfiguration newPlacement = new PlacementConfiguration(placement);
		m_PlacementConfigurations.Add(newPlacement);
		return newPlacement;
	}
}

//Configuration of a single placement in a scene.
[System.Serializable]
public class PlacementConfiguration
{
	private string m_PlacementName;

	public List<string> ProductNames;

	public PlacementConfiguration(Placement placement)
	{
		m_PlacementName = placement.name;
		ProductNames = new List<string>();
	}

	public string GetPlacementName()
	{
		return m_PlacementName;
	}
}

//Contains product delivery information; what was purchased, when was it purchased and what time it will be delivered on.
[System.Serializable]
public class PendingOrder
{
	public string ProductName;
	public string PurchasedSceneName;
	public long DeliveryTime;
	public string NotificationID;
	public long LastAdWatched;

	public PendingOrder(string productName, string purchasedSceneName, long deliveryTime)
	{
		ProductName = productName;
		PurchasedSceneName = purchasedSceneName;
		DeliveryTime = deliveryTime;
	}
}

//Contains progress information of a single storyline (story has contact name, last message time and story index).
[System.Serializable]
public class StorylineProgress
{
	public string ContactName;
	public int StoryIndex;
	public long LastMessageTime; //Last time that a message was sent
	public int ReadMessageIndex = -1;
	public int MessageIndex = -1; //How many messages have been read (highest index)
	public int LastNotifyIndex = -1;

	public StorylineProgress(string contact)
	{
		ContactName = contact;
		// The first message's delay is counted from when this progress was created.
		LastMessageTime = Game.Current.GetUnixTime();
	}
}

[System.Serializable]
public class Product
{
	public Sprite Icon;
	public int Value;
	public List<string> QuestKeyWords;
	public AudioClip PickupSound;
	public AudioClip ThrowSound;
	public AudioClip ThrowLandSound;

}
