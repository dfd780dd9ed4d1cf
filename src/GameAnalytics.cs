using System.Collections.Generic;
using UnityEngine.Analytics;

public class GameAnalytics 
{
    public static void TrackCustomEvent(string eventName)
    {
        // Unity Analytics is sent even in the editor; only AppsFlyer is skipped.
        UnityEngine.Analytics.Analytics.CustomEvent(eventName);

        // Stop analytics when in editor
        if (UnityEngine.Application.isEditor)
        {
            return;
        }

        AppsFlyer.trackEvent(eventName, string.Empty);
    }

    public static void TrackCustomEvent(string eventName, Dictionary<string, object> parameters)
    {
        UnityEngine.Analytics.Analytics.CustomEvent(eventName, parameters);

        // Stop analytics when in editor
        if (UnityEngine.Application.isEditor)
        {
            return;
        }

        Dictionary<string, string> afParams = new Dictionary<string, string>();
        // AppsFlyer takes string values, so each parameter is converted; a null value becomes empty.
        foreach (KeyValuePair<string, object> pair in parameters)
        {
            afParams.Add(pair.Key, System.Convert.ToString(pair.Value));
        }

        AppsFlyer.trackRichEvent(eventName, afParams);
    }
}
