using System;
using UnityEngine;

/// <summary>
/// Item type for shop list
/// </summary>
public enum ShopItemType
{
    /// <summary>
    /// Only the first member is numbered; the rest count up in order, so ShopLifeUnlime is 6.
    /// </summary>
    ShopTime = 0,
    ShopTimeUnlime,
    ShopGem,
    ShopHints,
    ShopLife,
    ShopLifeLimit,
    ShopLifeUnlime,
}

public enum ShopItemCategory
{
    Gems = 0,
    Lives,
    Time,
    Hints,
}

/// <summary>
/// Type of shop price
/// </summary>
public enum ShopPriceType
{
    GameCurrency = 0,
    RealCurrency,
    Ads
}
