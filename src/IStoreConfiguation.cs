/*
 * Exposes a store's virtual and market packs as arrays.
 */
using UnityEngine;

public interface IStoreConfiguation
{
    VirtualPack<ICurrency, IGood>[] VirtualPacks { get; }
    MarketPack<ICurrency>[] MarketPacks { get; }
}
