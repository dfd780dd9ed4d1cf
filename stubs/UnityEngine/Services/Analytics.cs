// Stand-in for Unity's UnityEngine.Analytics.Analytics: records each custom event and prints it as one line; nothing is sent.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace UnityEngine.Analytics
{
    public static class Analytics
    {
        public sealed class RecordedEvent
        {
            public string Name;
            public Dictionary<string, object> Parameters;
        }

        /// <summary>Every event sent so far, oldest first (the parameters are copied when sent).</summary>
        public static readonly List<RecordedEvent> Events = new List<RecordedEvent>();

        public static void CustomEvent(string customEventName)
        {
            CustomEvent(customEventName, new Dictionary<string, object>());
        }

        public static void CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            var parameters = new Dictionary<string, object>(eventData);
            Events.Add(new RecordedEvent { Name = customEventName, Parameters = parameters });
            string values = string.Join(", ", parameters.Select(p =>
                p.Key + "=" + (p.Value == null ? "null" : Convert.ToString(p.Value, CultureInfo.InvariantCulture))));
            Console.WriteLine("[Analytics] " + customEventName + " {" + values + "}");
        }
    }
}
