// Stand-in for the Unity ad service: there is no ad network here, so no ad is ready and Show
// reports nothing, unless a test's own call sets an ad ready and the result that a viewer gave.
using System;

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
        public Action<ShowResult> resultCallback { get; set; }
    }

    public static class Advertisement
    {
        /// <summary>Set only by a test's own call.</summary>
        public static bool ready;
        public static ShowResult? result;

        public static void Initialize(string gameId, bool testMode) { }
        public static bool IsReady(string placementId) => ready;

        public static void Show(string placementId, ShowOptions showOptions)
        {
            if (ready && result.HasValue)
                showOptions.resultCallback(result.Value);
        }
    }
}
