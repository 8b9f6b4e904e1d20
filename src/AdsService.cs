/*
 * Wraps the Unity Advertisements "video" and "rewardedVideo" placements. It reports whether each
 * is ready and shows them, and it reports back through the settable Action properties rather than
 * through return values.
 */
using System;
using UnityEngine.Advertisements;

public class AdsService : IAdsService
{
    public Action OnRewardedCompleted { get; set; }
    public Action OnIntersentialClosed { get; set; }

    public bool IsIntersentialReady()
    {
        return Advertisement.IsReady("video");
    }

    public bool IsRewardedReady()
    {
        return Advertisement.IsReady("rewardedVideo");
    }

    public void ShowIntersential()
    {
        var option = new ShowOptions();
        option.resultCallback = (r) =>
        {
            // Fires whatever the result: a skipped or failed ad is closed too.
            if (OnIntersentialClosed != null)
                OnIntersentialClosed();
        };

        Advertisement.Show("video", option);
    }

    public void ShowRewarded()
    {
        var option = new ShowOptions();
        option.resultCallback = (r) =>
        {
            // The reward action runs only when the ad played to the end, so a skipped or failed
            // view grants nothing.
            if (r == ShowResult.Finished && OnRewardedCompleted != null)
                OnRewardedCompleted();
        };

        Advertisement.Show("rewardedVideo", option);
    }
}
