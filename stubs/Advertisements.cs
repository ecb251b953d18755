// Stand-in for the Unity Ads service: no ad is shown; an ad is ready and finishes unless the host or
// a test sets otherwise.
using System;

namespace UnityEngine.Advertisements {
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions {
        public Action<ShowResult> resultCallback { get; set; }
    }

    public static class Advertisement {
        // host: whether an ad is ready, and how the next one ends
        public static bool ready = true;
        public static ShowResult result = ShowResult.Finished;

        public static bool IsReady() => ready;
        public static bool IsReady(string placementId) => ready;
        public static void Show(string placementId, ShowOptions showOptions) {
            Console.WriteLine("ad " + placementId + " " + result);
            showOptions?.resultCallback?.Invoke(result);
        }
    }
}
