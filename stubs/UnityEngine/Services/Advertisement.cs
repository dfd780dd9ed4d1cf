// Stand-in for Unity Ads (UnityEngine.Advertisements): ready after Initialize; an ad "plays" until the next frame and ends with Advertisement.NextResult.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult
    {
        Failed,
        Finished
    }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback;
    }

    public static class Advertisement
    {
        /// <summary>How every ad shown from now on ends: Finished unless a test sets Failed.</summary>
        public static ShowResult NextResult = ShowResult.Finished;

        static string s_GameId;

        public static void Initialize(string gameId)
        {
            s_GameId = gameId;
            Console.WriteLine("[Advertisement] initialized (game id " + gameId + ")");
        }

        /// <summary>Every placement has an ad ready once Initialize has run.</summary>
        public static bool IsReady(string placementId)
        {
            return s_GameId != null;
        }

        public static void Show(string placementId)
        {
            Show(placementId, null);
        }

        /// <summary>
        /// The result callback comes on a later frame, after the caller has gone on (the callers show a
        /// loader after Show and hide it in the callback). Without Initialize the ad fails.
        /// </summary>
        public static void Show(string placementId, ShowOptions showOptions)
        {
            bool ready = IsReady(placementId);
            ShowResult result = ready ? NextResult : ShowResult.Failed;
            Console.WriteLine(ready
                ? "[Advertisement] showing ad '" + placementId + "': " + result
                : "[Advertisement] no ad ready for '" + placementId + "': " + result);

            Action<ShowResult> callback = showOptions == null ? null : showOptions.resultCallback;
            if (callback != null)
            {
                ServicesRunner.Instance.Later(() => callback(result));
            }
        }
    }
}
