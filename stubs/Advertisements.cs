// Stand-in for the Unity Ads package (UnityEngine.Advertisements): the calls the scripts and
// AdManager make to ask for a video or a banner. There is no ad network here: no placement is
// ready and a show reports Failed, unless a test has called SetReady for that placement.
// Nothing is rendered.
using System.Collections.Generic;

namespace UnityEngine.Advertisements
{
    public enum ShowResult
    {
        Failed,
        Skipped,
        Finished
    }

    public class ShowOptions
    {
        public System.Action<ShowResult> resultCallback;
    }

    public static class Advertisement
    {
        // Placements a test made ready, with the result their next show reports.
        static readonly Dictionary<string, ShowResult> readyPlacements = new Dictionary<string, ShowResult>();

        // Test side: the placement last shown, whether the show succeeded or not.
        public static string LastShown;

        public static bool IsReady(string placementId)
        {
            return placementId != null && readyPlacements.ContainsKey(placementId);
        }

        // No ad network to ask: loading makes nothing ready.
        public static void Load(string placementId)
        {
        }

        public static void Show(string placementId)
        {
            Show(placementId, null);
        }

        public static void Show(string placementId, ShowOptions options)
        {
            LastShown = placementId;

            ShowResult result = ShowResult.Failed;
            ShowResult readyResult;
            if (placementId != null && readyPlacements.TryGetValue(placementId, out readyResult))
            {
                result = readyResult;
                readyPlacements.Remove(placementId);    // one video per SetReady
            }

            if (options != null && options.resultCallback != null)
            {
                options.resultCallback(result);
            }
        }

        // Test side: makes the placement ready for one show, which reports the given result.
        public static void SetReady(string placementId, ShowResult result)
        {
            readyPlacements[placementId] = result;
        }

        // Test side: clears all state.
        public static void Reset()
        {
            readyPlacements.Clear();
            LastShown = null;
            Banner.isShowing = false;
        }

        public static class Banner
        {
            public static bool isShowing { get; internal set; }

            public static void Show(string placementId)
            {
                isShowing = true;
            }

            public static void Hide()
            {
                isShowing = false;
            }
        }
    }
}
