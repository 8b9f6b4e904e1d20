using System;
using UnityEngine;
using UnityEngine.Advertisements;


/// <summary>
/// Results arrive through the settable actions, not return values, so callers assign them before
/// calling ShowRewarded or ShowIntersential.
/// </summary>
public interface IAdsService : IService
{
    /// <summary>
    /// Action on rewarded completed
    /// </summary>
    Action OnRewardedCompleted { get; set; }

    /// <summary>
    /// Action on intersential closed
    /// </summary>
    Action OnIntersentialClosed { get; set; }

    /// <summary>
    /// Show intersential video
    /// </summary>
    void ShowIntersential();

    /// <summary>
    /// Show rewarded video
    /// </summary>
    void ShowRewarded();

    /// <summary>
    /// Indicates if initersential video is ready
    /// </summary>
    bool IsIntersentialReady();

    /// <summary>
    /// Indicates if rewarded video is ready
    /// </summary>
    bool IsRewardedReady();
}
