/*
 * Global tuning values. Init copies the compiled-in defaults into the public read-only properties
 * and subscribes to Unity Remote Settings. Each remote update overwrites every property with the
 * remote value, or with the default when a key is absent. After each update, the values just
 * applied and the player's A/B group are sent as one custom analytics event. Until Init runs,
 * every property reads as 0, or null for NewsMessage.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameValues
{
    /// <summary>
    /// Anyone can read these, but only Init and HandleRemoteUpdate assign them.
    /// </summary>
    public static int DeliveryAdCooldownInMinutes { get; private set; }
    public static int DeliveryAdTimeCutInMinutes { get; private set; }
    public static int DeliveryMinutesPerDiamond { get; private set; }
    public static float BaseMoodDropSpeed { get; private set; }
    public static float ProductPriceMultiplier { get; private set; }
    public static float ProductDeliveryTimeMultiplier { get; private set; }
    public static int QuestCooldownInMinutes { get; private set; }
    public static int QuestEasyCoinRewards { get; private set; }
    public static int QuestHardDiamondRewards { get; private set; }
    public static float AutoBalanceLoseDifference { get; private set; }
    public static float AutoBalanceWinDifference { get; private set; }
    public static int DeliveryTruckPriceFirst { get; private set; }
    public static int DeliveryTruckPriceSecond { get; private set; }
    public static string NewsMessage { get; private set; }
    public static int BaseCustomers { get; private set; }
    public static int ExperiencePerLevel { get; private set; }
    public static int MaxPlayerLevel { get; private set; }

    /// <summary>
    /// The m_ fields hold the fallback defaults: Init copies them in, and HandleRemoteUpdate passes
    /// them as the value to use for a missing remote key.
    /// </summary>
    private static int m_DeliveryAdCooldownInMinutes = 60;//1 Hour
    private static int m_DeliveryAdTimeCutInMinutes = 120;//2 Hours
    private static int m_DeliveryMinutesPerDiamond = 12;
    private static float m_BaseMoodDropSpeed = 0.8f;
    private static float m_ProductPriceMultiplier = 1.0f;
    private static float m_ProductDeliveryTimeMultiplier = 1.0f;
    /// <summary>
    /// Quest.TimeTillNextQuest multiplies this by 60000, so the default of 720 gives a cooldown of
    /// 43,200,000 milliseconds after a reward is collected.
    /// </summary>
    private static int m_QuestCooldownInMinutes = 720;//12 Hours
    /// <summary>
    /// Quest.StartQuest uses this as the reward for easy quests (coins) and the next value for hard
    /// quests (diamonds).
    /// </summary>
    private static int m_QuestEasyCoinRewards = 200;
    private static int m_QuestHardDiamondRewards = 15;
    private static float m_AutoBalanceLoseDifference = -0.03f;
    private static float m_AutoBalanceWinDifference = 0.01f;
    /// <summary>
    /// From here on the defaults are public and writable, so other code can change them before Init
    /// or a remote update reads them.
    /// </summary>
    public static int m_DeliveryTruckPriceFirst = 100;
    public static int m_DeliveryTruckPriceSecond = 500;
    public static string m_NewsMessage = string.Empty;
    public static int m_BaseCustomers = 8;
    public static int m_ExperiencePerLevel = 300;
    public static int m_MaxPlayerLevel = 4;

    public static void Init()
    {
        DeliveryAdCooldownInMinutes = m_DeliveryAdCooldownInMinutes;
        DeliveryAdTimeCutInMinutes = m_DeliveryAdTimeCutInMinutes;
        DeliveryMinutesPerDiamond = m_DeliveryMinutesPerDiamond;
        BaseMoodDropSpeed = m_BaseMoodDropSpeed;
        ProductPriceMultiplier = m_ProductPriceMultiplier;
        ProductDeliveryTimeMultiplier = m_ProductDeliveryTimeMultiplier;
        QuestCooldownInMinutes = m_QuestCooldownInMinutes;
        QuestEasyCoinRewards = m_QuestEasyCoinRewards;
        QuestHardDiamondRewards = m_QuestHardDiamondRewards;
        AutoBalanceLoseDifference = m_AutoBalanceLoseDifference;
        AutoBalanceWinDifference = m_AutoBalanceWinDifference;
        DeliveryTruckPriceFirst = m_DeliveryTruckPriceFirst;
        DeliveryTruckPriceSecond = m_DeliveryTruckPriceSecond;
        NewsMessage = m_NewsMessage;
        BaseCustomers = m_BaseCustomers;
        ExperiencePerLevel = m_ExperiencePerLevel;
        MaxPlayerLevel = m_MaxPlayerLevel;

        // Each call to Init adds another subscription, and HandleRemoteUpdate then runs once per
        // subscription on every update.
        RemoteSettings.Updated += HandleRemoteUpdate;
    }

    /// <summary>
    /// Every property is reassigned on each update, so a key that disappears remotely reverts to
    /// its compiled default rather than keeping an earlier remote value.
    /// </summary>
    private static void HandleRemoteUpdate()
    {
        DeliveryAdCooldownInMinutes = RemoteSettings.GetInt("DeliveryAdCooldownInMinutes", m_DeliveryAdCooldownInMinutes);
        DeliveryAdTimeCutInMinutes = RemoteSettings.GetInt("DeliveryAdTimeCutInMinutes", m_DeliveryAdTimeCutInMinutes);
        DeliveryMinutesPerDiamond = RemoteSettings.GetInt("DeliveryMinutesPerDiamond", m_DeliveryMinutesPerDiamond);
        BaseMoodDropSpeed = RemoteSettings.GetFloat("BaseMoodDropSpeed", m_BaseMoodDropSpeed);
        ProductPriceMultiplier = RemoteSettings.GetFloat("ProductPriceMultiplier", m_ProductPriceMultiplier);
        ProductDeliveryTimeMultiplier = RemoteSettings.GetFloat("ProductDeliveryTimeMultiplier", m_ProductDeliveryTimeMultiplier);
        QuestCooldownInMinutes = RemoteSettings.GetInt("QuestCooldownInMinutes", m_QuestCooldownInMinutes);
        QuestEasyCoinRewards = RemoteSettings.GetInt("QuestEasyCoinRewards", m_QuestEasyCoinRewards);
        QuestHardDiamondRewards = RemoteSettings.GetInt("QuestHardDiamondRewards", m_QuestHardDiamondRewards);
        AutoBalanceLoseDifference = RemoteSettings.GetFloat("AutoBalanceLoseDifference", m_AutoBalanceLoseDifference);
        AutoBalanceWinDifference = RemoteSettings.GetFloat("AutoBalanceWinDifference", m_AutoBalanceWinDifference);
        DeliveryTruckPriceFirst = RemoteSettings.GetInt("DeliveryTruckPriceFirst", m_DeliveryTruckPriceFirst);
        DeliveryTruckPriceSecond = RemoteSettings.GetInt("DeliveryTruckPriceSecond", m_DeliveryTruckPriceSecond);
        NewsMessage = RemoteSettings.GetString("NewsMessage", m_NewsMessage);
        BaseCustomers = RemoteSettings.GetInt("BaseCustomers", m_BaseCustomers);
        ExperiencePerLevel = RemoteSettings.GetInt("ExperiencePerLevel", m_ExperiencePerLevel);
        MaxPlayerLevel = RemoteSettings.GetInt("MaxPlayerLevel", m_MaxPlayerLevel);

        // Runs after all assignments, so the event reports exactly the values now in use.
        SendToAnalytics();
    }

    private static void SendToAnalytics()
    {
        string name = "remote_settings";
        Dictionary<string, object> customFields = new Dictionary<string, object> ();
        // Requires Player.Current to exist whenever a remote update arrives.
        customFields.Add("ab_group", Player.Current.GetPlayerData().ABGroup);
        customFields.Add("DeliveryAdCooldownInMinutes", DeliveryAdCooldownInMinutes);
        customFields.Add("DeliveryAdTimeCutInMinutes", DeliveryAdTimeCutInMinutes);
        customFields.Add("DeliveryMinutesPerDiamond", DeliveryMinutesPerDiamond);
        customFields.Add("BaseMoodDropSpeed", BaseMoodDropSpeed);
        customFields.Add("ProductPriceMultiplier", ProductPriceMultiplier);
        customFields.Add("ProductDeliveryTimeMultiplier", ProductDeliveryTimeMultiplier);
        customFields.Add("QuestCooldownInMinutes", QuestCooldownInMinutes);
        customFields.Add("QuestEasyCoinRewards", QuestEasyCoinRewards);
        customFields.Add("QuestHardDiamondRewards", QuestHardDiamondRewards);
        customFields.Add("AutoBalanceLoseDifference", AutoBalanceLoseDifference);
        customFields.Add("AutoBalanceWinDifference", AutoBalanceWinDifference);
        customFields.Add("DeliveryTruckPriceFirst", DeliveryTruckPriceFirst);
        customFields.Add("DeliveryTruckPriceSecond", DeliveryTruckPriceSecond);
        customFields.Add("BaseCustomers", BaseCustomers);
        customFields.Add("ExperiencePerLevel", ExperiencePerLevel);
        customFields.Add("MaxPlayerLevel", MaxPlayerLevel);
        // The event carries one field per setting plus the A/B group. NewsMessage is not among
        // them.
        GameAnalytics.TrackCustomEvent(name, customFields);
    }
}
