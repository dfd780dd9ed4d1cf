// Stand-in for the AppsFlyer Unity SDK's AppsFlyer class: records and prints each event as one line; nothing is sent.
using System;
using System.Collections.Generic;
using System.Linq;

public class AppsFlyer
{
    public sealed class RecordedEvent
    {
        public string Name;
        /// <summary>The single value of trackEvent (may be empty); null for trackRichEvent.</summary>
        public string Value;
        /// <summary>The values of trackRichEvent (copied); null for trackEvent.</summary>
        public Dictionary<string, string> Values;
    }

    /// <summary>Every event tracked so far, oldest first.</summary>
    public static readonly List<RecordedEvent> Events = new List<RecordedEvent>();

    static string s_DevKey;
    static string s_AppID;

    public static void setAppsFlyerKey(string key)
    {
        s_DevKey = key;
    }

    public static void setAppID(string appleAppId)
    {
        s_AppID = appleAppId;
    }

    public static void init(string devKey)
    {
        s_DevKey = devKey;
        Console.WriteLine("[AppsFlyer] init (app id " + s_AppID + ", dev key " + s_DevKey + ")");
    }

    public static void trackEvent(string eventName, string eventValue)
    {
        Events.Add(new RecordedEvent { Name = eventName, Value = eventValue });
        Console.WriteLine("[AppsFlyer] " + eventName + (string.IsNullOrEmpty(eventValue) ? "" : " " + eventValue));
    }

    public static void trackRichEvent(string eventName, Dictionary<string, string> eventValues)
    {
        var values = new Dictionary<string, string>(eventValues);
        Events.Add(new RecordedEvent { Name = eventName, Values = values });
        Console.WriteLine("[AppsFlyer] " + eventName + " {" + string.Join(", ", values.Select(p => p.Key + "=" + p.Value)) + "}");
    }
}
