// Stand-in for UnityEngine.Advertisements (ad service): every placement is ready and every ad shown
// finishes at once, unless a test sets TestResult.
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
        /// <summary>
        /// Test-only: the result the next ads are shown with.
        /// </summary>
        public static ShowResult TestResult = ShowResult.Finished;

        public static bool IsReady(string placementId)
        {
            return true;
        }

        public static void Show(string placementId, ShowOptions showOptions)
        {
            if (showOptions != null && showOptions.resultCallback != null)
            {
                showOptions.resultCallback(TestResult);
            }
        }
    }
}
