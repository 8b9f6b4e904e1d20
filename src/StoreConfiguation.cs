/*
 * Supplies the store with virtual and market pack lists. Each property returns a new, empty array
 * on every read.
 */
using UnityEngine;

public class StoreConfiguation : IStoreConfiguation {

    public VirtualPack<ICurrency, IGood>[] VirtualPacks
    {
        get
        {
            return new VirtualPack<ICurrency, IGood>[]
            {
            };
        }
    }
    public MarketPack<ICurrency>[] MarketPacks
    {
        get
        {
            return new MarketPack<ICurrency>[]
            {
            };
        }
    }
}
