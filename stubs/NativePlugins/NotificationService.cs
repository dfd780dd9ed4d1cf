// Stand-in for VoxelBusters Native Plugins' NotificationService: keeps the scheduled local notifications in a list that the host shows and opens.
using System;
using System.Collections.Generic;

namespace VoxelBusters.NativePlugins
{
    public class NotificationService
    {
        public delegate void RegisterForRemoteNotificationCompletion(string deviceToken, string error);
        public delegate void ReceivedNotificationResponse(CrossPlatformNotification notification);

        public static event RegisterForRemoteNotificationCompletion DidFinishRegisterForRemoteNotificationEvent;
        public static event ReceivedNotificationResponse DidReceiveLocalNotificationEvent;
        public static event ReceivedNotificationResponse DidLaunchWithLocalNotificationEvent;

        readonly List<CrossPlatformNotification> m_Scheduled = new List<CrossPlatformNotification>();

        /// <summary>The pending local notifications, in the order they were scheduled.</summary>
        public IReadOnlyList<CrossPlatformNotification> Scheduled
        {
            get { return m_Scheduled; }
        }

        // Every type is shown here; there is no permission to ask.
        public void RegisterNotificationTypes(NotificationType notificationTypes)
        {
        }

        /// <summary>Gives the notification its ID (unique across runs, as saved IDs are cancelled later) and keeps it.</summary>
        public string ScheduleLocalNotification(CrossPlatformNotification notification)
        {
            if (notification.m_ID == null)
            {
                notification.m_ID = Guid.NewGuid().ToString("N").Substring(0, 12);
            }
            if (!m_Scheduled.Contains(notification))
            {
                m_Scheduled.Add(notification);
            }
            Console.WriteLine("[Notification] scheduled " + notification.m_ID + " for "
                + notification.FireDate.ToString("yyyy-MM-dd HH:mm:ss") + ": " + notification.AlertBody);
            return notification.m_ID;
        }

        public void CancelLocalNotification(string notificationID)
        {
            if (m_Scheduled.RemoveAll(n => n.m_ID == notificationID) > 0)
            {
                Console.WriteLine("[Notification] cancelled " + notificationID);
            }
        }

        public void CancelAllLocalNotification()
        {
            Console.WriteLine("[Notification] cancelled all (" + m_Scheduled.Count + ")");
            m_Scheduled.Clear();
        }

        /// <summary>
        /// Host side: the player opens the game from a scheduled notification. A one-off notification
        /// leaves the list, a daily one moves on a day; then DidLaunchWithLocalNotificationEvent is
        /// raised with it. False when no scheduled notification has that ID.
        /// </summary>
        public bool OpenNotification(string notificationID)
        {
            CrossPlatformNotification notification = m_Scheduled.Find(n => n.m_ID == notificationID);
            if (notification == null)
            {
                return false;
            }
            if (notification.RepeatInterval == eNotificationRepeatInterval.DAY)
            {
                notification.FireDate = notification.FireDate.AddDays(1);
            }
            else
            {
                m_Scheduled.Remove(notification);
            }
            Console.WriteLine("[Notification] opened " + notificationID + ": " + notification.AlertBody);
            if (DidLaunchWithLocalNotificationEvent != null)
            {
                DidLaunchWithLocalNotificationEvent(notification);
            }
            return true;
        }
    }
}
