/*
 * Schedules, cancels and reacts to local notifications through the native plugin. The constructor
 * registers alert notifications, and OnEnable and OnDisable must be called in pairs to add and
 * remove the plugin event handlers. The static Add methods build a notification with a "type"
 * entry in UserInfo, schedule it and log a "notification_scheduled" event. When the app is
 * launched from a notification, the type is logged as "notification_opened", and a "scene" entry,
 * if present, is loaded. The daily bonus keeps its ID in player data so that rescheduling cancels
 * the earlier one.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using VoxelBusters.NativePlugins;

public class NotificationManager
{
	public NotificationManager()
	{
        // Only the Alert type is registered, at construction.
        NPBinding.NotificationService.RegisterNotificationTypes(NotificationType.Alert);
    }

	public void OnEnable()
	{
		// Calling OnEnable twice without OnDisable attaches each handler twice, as usual for C#
		// events.
		NotificationService.DidFinishRegisterForRemoteNotificationEvent += DidFinishRegisterForRemoteNotificationEvent;
		NotificationService.DidReceiveLocalNotificationEvent += DidReceiveLocalNotificationEvent;
		NotificationService.DidLaunchWithLocalNotificationEvent += DidLaunchWithLocalNotificationEvent;
	}

	public void OnDisable()
	{
		NotificationService.DidFinishRegisterForRemoteNotificationEvent -= DidFinishRegisterForRemoteNotificationEvent;
		NotificationService.DidReceiveLocalNotificationEvent -= DidReceiveLocalNotificationEvent;
		NotificationService.DidLaunchWithLocalNotificationEvent -= DidLaunchWithLocalNotificationEvent;
	}

	void DidFinishRegisterForRemoteNotificationEvent(string deviceToken, string error)
	{
	}

	void DidLaunchWithLocalNotificationEvent(CrossPlatformNotification notification)
	{
        Dictionary<string, object> parameters = new Dictionary<string, object>();
        // A missing type is logged as "unknown", so the opened event always carries a type.
        if (notification.UserInfo.Contains("type"))
        {
            // The cast expects a string, which is what the Add methods below store.
            parameters.Add("type", (string)notification.UserInfo["type"]);
        }
        else
        {
            parameters.Add("type", "unknown");
        }
        GameAnalytics.TrackCustomEvent("notification_opened", parameters);

        // Of the Add methods here, only delivery notifications store a scene, so only they reopen
        // a scene.
        if (notification.UserInfo.Contains("scene"))
        {
            string sceneName = (string)notification.UserInfo["scene"];
            Game.Current.LoadScene(sceneName, true);
        }
    }

    void DidReceiveLocalNotificationEvent(CrossPlatformNotification notification)
    {
    }

    public static string ScheduleLocalNotification(CrossPlatformNotification notification)
	{
        return NPBinding.NotificationService.ScheduleLocalNotification(notification);
	}

    public static string AddDeliveryNotification(PlacementItem product, bool track = true)
	{
		// The fire time is Game.Current.GetUnixTime() plus GetDeliveryTimeMS(); a 2-hour delivery
		// adds 7,200,000.
		return AddDeliveryNotification(product, Game.Current.GetUnixTime()+product.GetDeliveryTimeMS(), track);
	}

    public static string AddDeliveryNotification(PlacementItem product, long time, bool track = true)
	{
		// Create custom data to send with notification
		IDictionary to_dictionary = new Dictionary<string, string>();
		to_dictionary["type"] = "delivery";
		// Records the current scene so that opening the notification returns to it.
		to_dictionary["scene"] = UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;

		// Create iOS specific properties
		var _iosProperties 
			= new CrossPlatformNotification.iOSSpecificProperties();
		_iosProperties.HasAction = false;

		// Create Android specific properties
		var _androidProperties 
			= new CrossPlatformNotification.AndroidSpecificProperties();
		_androidProperties.ContentTitle = "You received a package!";
		_androidProperties.LargeIcon = "DeliverIcon.png";

		// Create notification
		var _notification
			= new CrossPlatformNotification();
		_notification.AlertBody = product.Title + " has been delivered!";
		_notification.FireDate	= Game.UnixTimeStampToDateTime(time);
		_notification.RepeatInterval = eNotificationRepeatInterval.NONE;
		_notification.UserInfo = to_dictionary; 
		_notification.AndroidProperties	= _androidProperties;
		_notification.iOSProperties = _iosProperties;

		// Schedule notification
		NPBinding.NotificationService.ScheduleLocalNotification (_notification);

        // Passing track as false lets callers schedule without logging an analytics event.
        if(track)
        {
            TrackNotification("delivery");
        }

        // The ID is read from the notification object after scheduling; CancelNotification expects
        // this value.
        return _notification.GetNotificationID();
    }

    public static void AddMessageNotification(string contactName, string message, int delayInMinutes)
	{
		// Create custom data to send with notification
		IDictionary to_dictionary = new Dictionary<string, string>();
        to_dictionary["type"] = "message";

		// Create iOS specific properties
		var _iosProperties 
		= new CrossPlatformNotification.iOSSpecificProperties();
		_iosProperties.HasAction = false;

		// Create Android specific properties
		var _androidProperties 
		= new CrossPlatformNotification.AndroidSpecificProperties();
		_androidProperties.ContentTitle = contactName;
		// The icon name comes from the contact name, so a contact "Boss" uses "Boss.png".
		_androidProperties.LargeIcon = contactName + ".png";

		// Create notification
		var _notification
		= new CrossPlatformNotification();
		_notification.AlertBody = message;
		// Local time plus the delay; e.g. a delay of 90 fires an hour and a half from now.
		_notification.FireDate	= DateTime.Now.AddMinutes(delayInMinutes);
		_notification.RepeatInterval = eNotificationRepeatInterval.NONE;
		_notification.UserInfo = to_dictionary; 
		_notification.AndroidProperties	= _androidProperties;
		_notification.iOSProperties = _iosProperties;

		// Schedule notification
		NPBinding.NotificationService.ScheduleLocalNotification (_notification);

		TrackNotification("message");
    }

	public static void AddMissionAvailableNotification()
	{
		// Create custom data to send with notification
		IDictionary to_dictionary = new Dictionary<string, string>();
		to_dictionary["type"] = "mission";

		// Create iOS specific properties
		var _iosProperties 
		= new CrossPlatformNotification.iOSSpecificProperties();
		_iosProperties.HasAction = false;

		// Create Android specific properties
		var _androidProperties 
		= new CrossPlatformNotification.AndroidSpecificProperties();
		_androidProperties.ContentTitle = "New mission!";

		// Create notification
		var _notification
		= new CrossPlatformNotification();
		_notification.AlertBody = "There is a new mission available!";
		// Fires once the quest cooldown from GameValues has passed.
		_notification.FireDate	= DateTime.Now.AddMinutes(GameValues.QuestCooldownInMinutes);
		_notification.RepeatInterval = eNotificationRepeatInterval.NONE;
		_notification.UserInfo = to_dictionary; 
		_notification.AndroidProperties	= _androidProperties;
		_notification.iOSProperties = _iosProperties;

        // Schedule notification
        NPBinding.NotificationService.ScheduleLocalNotification (_notification);

		TrackNotification("mission");
	}

    public static void AddDailyBonusNotification()
    {
        // An empty stored ID means none is pending; otherwise the old one is cancelled so only one
        // daily reminder exists.
        if (Player.Current.GetPlayerData().DailyBonusNotificationId != string.Empty)
        {
            CancelNotification(Player.Current.GetPlayerData().DailyBonusNotificationId);
        }
        // Create custom data to send with notification
        IDictionary to_dictionary = new Dictionary<string, string>();
        to_dictionary["type"] = "dailybonus";

        // Create iOS specific properties
        var _iosProperties = new CrossPlatformNotification.iOSSpecificProperties();
        _iosProperties.HasAction = false;

        // Create Android specific properties
        var _androidProperties = new CrossPlatformNotification.AndroidSpecificProperties();
        _androidProperties.ContentTitle = "Daily bonus!";
        _androidProperties.LargeIcon = "diamond.png";

        // Create notification
        var _notification = new CrossPlatformNotification();
        _notification.AlertBody = "Collect your daily bonus!";
        _notification.FireDate = DateTime.Now.AddDays(1);
        // The first reminder is one day from now, then it repeats daily.
        _notification.RepeatInterval = eNotificationRepeatInterval.DAY;
        _notification.UserInfo = to_dictionary;
        _notification.AndroidProperties = _androidProperties;
        _notification.iOSProperties = _iosProperties;

        // Schedule notification
        NPBinding.NotificationService.ScheduleLocalNotification(_notification);

        TrackNotification("dailybonus");
        // Saved so that the next call can cancel this notification.
        Player.Current.GetPlayerData().DailyBonusNotificationId = _notification.GetNotificationID();
    }

	/// <summary>
	/// All scheduling methods log the same event name, told apart only by the "type" parameter.
	/// </summary>
	static void TrackNotification(string type)
	{
		string eventName = "notification_scheduled";

		Dictionary<string, object> parameters = new Dictionary<string, object>();
		parameters.Add("type", type);

		GameAnalytics.TrackCustomEvent(eventName, parameters);
	}

    /// <summary>
    /// Builds a notification firing fireAfterSec seconds from now but does not schedule it; pass
    /// the result to ScheduleLocalNotification.
    /// </summary>
    public static CrossPlatformNotification CreateNotification(long fireAfterSec, eNotificationRepeatInterval repeatInterval)
    {
        // Create custom data to send with notification
        IDictionary _userData = new Dictionary<string, string>();
        _userData["data"] = "custom data";

        // Create iOS specific properties
        var _iosProperties 
            = new CrossPlatformNotification.iOSSpecificProperties();
        _iosProperties.HasAction = true;
        _iosProperties.AlertAction = "alert action";

        // Create Android specific properties
        var _androidProperties 
            = new CrossPlatformNotification.AndroidSpecificProperties();
        _androidProperties.ContentTitle = "content title";
        _androidProperties.TickerText = "ticker ticks over here";
        _androidProperties.LargeIcon = "NativePlugins.png";

        // Create notification
        var _notification
            = new CrossPlatformNotification();
        _notification.AlertBody = "alert body";
        _notification.FireDate	= DateTime.Now.AddSeconds(fireAfterSec);
        _notification.RepeatInterval = repeatInterval;
        _notification.SoundName = "Notification.mp3";
        _notification.UserInfo = _userData; 
        _notification.iOSProperties = _iosProperties;
        _notification.AndroidProperties	= _androidProperties;

        return _notification;
    }

	public static void CancelNotification(string ID)
    {
        // Takes the ID returned when the notification was scheduled.
        NPBinding.NotificationService.CancelLocalNotification(ID);
    }
}
