/*
 * Declares the callback delegates and result enums for the Batch interstitial, code redemption,
 * URL redemption and restore events. Each delegate carries the placement, code, offer, features or
 * failure reason of one outcome. The two ad delegates and AdsError are marked Obsolete, so any use
 * of them is flagged with a message that names its replacement or notes the discontinuation.
 */
using System;
using System.Collections.Generic;

namespace Batch
{
    [Obsolete("Use InterstitialReadyHandler")]
    public delegate void AdAvailableForPlacementHandler(string placement);

    [Obsolete("Use FailedToLoadInterstitialForPlacementHandler")]
    public delegate void FailedToLoadAdForPlacementHandler(string placement);

    public delegate void FailedToLoadInterstitialHandler(string placement);
    public delegate void InterstitialReadyHandler(string placement);
    public delegate void RedeemAutomaticOfferHandler(Offer offer);
    public delegate void RedeemCodeFailedHandler(string code, FailReason reason, CodeErrorInfo infos);
    public delegate void RedeemCodeSuccessHandler(string code, Offer offer);
    public delegate void RedeemURLCodeFoundHandler(string code);
    public delegate void RedeemURLFailedHandler(string code, FailReason reason, CodeErrorInfo infos);
    public delegate void RedeemURLSuccessHandler(string code, Offer offer);
    public delegate void RestoreFailedHandler(FailReason reason);
    public delegate void RestoreSuccessHandler(List<Feature> features);

    [Obsolete("Batch Ads has been discontinued")]
    public enum AdsError
    {
        NETWORK_ERROR = 0,
        NO_AD_AVAILABLE = 1,
        UNKNOWN_PLACEMENT = 2,
        UNEXPECTED_ERROR = 3,
    }

    /// <summary>
    /// Values are powers of two so they can be combined as bit flags, e.g. Sound | Alert gives 9.
    /// </summary>
    public enum AndroidNotificationType
    {
        None = 0,
        Sound = 1,
        Vibrate = 2,
        Lights = 4,
        Alert = 8,
    }

    /// <summary>
    /// Uses the same bit-flag layout as the Android enum but different bits: here Sound is 2, not
    /// 1.
    /// </summary>
    public enum IOSNotificationType
    {
        None = 0,
        Badge = 1,
        Sound = 2,
        Alert = 4,
    }

    public enum CodeErrorInfoType
    {
        OFFER_PAUSED = 0,
        OFFER_ALREADY_ACQUIRED = 1,
        ALREADY_CONSUMED = 2,
        OFFER_CAPPED = 3,
        OFFER_EXPIRED = 4,
        UNKNOWN_CODE = 5,
        MISSING_CONDITIONS = 6,
        OFFER_UNSUPPORTED = 7,
        OFFER_NOT_STARTED = 8,
        USER_NOT_TARGETED = 9,
        SERVER_ERROR = 10,
    }

    /// <summary>
    /// Shared by code, URL and restore failures through the handlers above.
    /// </summary>
    public enum FailReason
    {
        NETWORK_ERROR = 0,
        INVALID_API_KEY = 1,
        DEACTIVATED_API_KEY = 2,
        INVALID_CODE = 3,
        UNEXPECTED_ERROR = 4,
        MISMATCH_CONDITIONS = 5,
    }
}
