// Stand-in for VoxelBusters Native Plugins' CrossPlatformNotification and the notification enums: plain values.
using System;
using System.Collections;

namespace VoxelBusters.NativePlugins
{
    public enum eNotificationRepeatInterval
    {
        NONE,
        DAY
    }

    [Flags]
    public enum NotificationType
    {
        Alert = 1
    }

    public class CrossPlatformNotification
    {
        public string AlertBody;
        public DateTime FireDate;
        public eNotificationRepeatInterval RepeatInterval;
        public IDictionary UserInfo;
        public string SoundName;
        public iOSSpecificProperties iOSProperties;
        public AndroidSpecificProperties AndroidProperties;

        // Given by NotificationService when the notification is scheduled.
        internal string m_ID;

        public string GetNotificationID()
        {
            return m_ID;
        }

        public class iOSSpecificProperties
        {
            public bool HasAction;
            public string AlertAction;
        }

        public class AndroidSpecificProperties
        {
            public string ContentTitle;
            public string TickerText;
            public string LargeIcon;
        }
    }
}
