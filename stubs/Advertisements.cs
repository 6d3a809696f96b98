// Stands in for the Unity Ads SDK (UnityEngine.Advertisements). No ad is fetched or played: after
// Initialize an ad is always ready, and Show reports its result at once through
// ShowOptions.resultCallback: Finished, unless a test picked another one with NextShowResultForTest.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }

    public static class Advertisement
    {
        public static bool isInitialized { get; private set; }
        public static bool isShowing => false;

        /// <summary>Test hook: the result the next Show reports (then back to Finished).</summary>
        public static ShowResult NextShowResultForTest { get; set; } = ShowResult.Finished;
        /// <summary>How many ads Show has played since the last reset.</summary>
        public static int ShowCount { get; private set; }

        public static void Initialize(string gameId, bool testMode)
        {
            isInitialized = true;
            Debug.Log("[UnityAds] Initialize " + gameId + (testMode ? " (test mode)" : ""));
        }

        public static bool IsReady(string placementId = null) => isInitialized;

        public static void Show(string placementId, ShowOptions showOptions)
        {
            ShowResult result = isInitialized ? NextShowResultForTest : ShowResult.Failed;
            NextShowResultForTest = ShowResult.Finished;
            if (isInitialized) ShowCount++;
            Debug.Log("[UnityAds] Show " + (placementId ?? "default placement") + ": " + result);
            showOptions?.resultCallback?.Invoke(result);
        }

        static Advertisement()
        {
            EngineLoop.Resetting += () => { isInitialized = false; NextShowResultForTest = ShowResult.Finished; ShowCount = 0; };
        }
    }
}
