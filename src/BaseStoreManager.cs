/*
 * Keeps a store of goods and currencies, where every change loads the item from the storage,
 * changes its Amount and saves it back. Buying a good checks the currency balance, takes the price
 * and then adds the goods. VirtualPack.Buy sends pack purchases back into BuyGood. Subclasses
 * supply real-money currency purchases through BuyCurrencyPack.
 */
using System;
using UnityEngine;

public abstract class BaseStoreManager
{
    protected IStoreConfiguation _storeConfiguaration;
    protected IStoreStorage _storeStorage;
    public BaseStoreManager(IStoreConfiguation storeConfiguaration, IStoreStorage storeStorage)
    {
        _storeConfiguaration = storeConfiguaration;
        _storeStorage = storeStorage;
    }  

    // Goods

    public virtual T GetGood<T>() where T : IGood
    {
        return _storeStorage.LoadItem<T>();
    }

    public virtual void GiveGood<T>(int  amount)  where T : IGood
    {
        T good = GetGood<T>();
        // The good is changed on the loaded copy and only counts once SaveItem writes it back.
        good.Amount = good.Amount + amount;
        _storeStorage.SaveItem(good);
    }

    public virtual void TakeGood<T>(int amount) where T : IGood
    {
        T good = GetGood<T>();
        good.Amount = good.Amount - amount;
        // Amounts floor at zero: taking 8 from 5 stores 0, not -3.
        if (good.Amount < 0)
        {
            good.Amount = 0;
        }
        _storeStorage.SaveItem(good);
    }

    public virtual void BuyGoodPack(VirtualPack<ICurrency, IGood> goodPack, Action onSuccess, Action onFail)
    {
        goodPack.Buy(this, onSuccess, onFail);
    }

    public virtual void BuyGood<TGood, TCurrency>(int goodAmount, float price, Action onSuccess,  Action onFail)
    where TGood : IGood
    where TCurrency : ICurrency
    {
        TGood good = GetGood<TGood>();
        // A balance equal to the price is enough. With 10 currency and a price of 15, only onFail
        // runs and nothing is saved.
        if (GetCurrency<TCurrency>().Amount >= price)
        {
            // Currency is taken before goods are given, and onSuccess runs only after both saves.
            this.TakeCurrency<TCurrency>(price);
            this.GiveGood<TGood>(goodAmount);
            if (onSuccess != null) onSuccess();
        }
        else
        {
            if (onFail != null) onFail();
        }
    }

    // Currency

    public virtual T GetCurrency<T>() where T : ICurrency
    {
        return _storeStorage.LoadItem<T>();
    }

    public virtual void GiveCurrency<T>(float amount) where T : ICurrency
    {
        T currency = GetCurrency<T>();
        currency.Amount = currency.Amount + amount;
        _storeStorage.SaveItem(currency);
    }

    public virtual void TakeCurrency<T>(float amount) where T : ICurrency
    {
        T resorces = GetCurrency<T>();
        resorces.Amount = resorces.Amount - amount;
        if (resorces.Amount < 0)
        {
            resorces.Amount = 0;
        }
        _storeStorage.SaveItem(resorces);
    }

    /// <summary>
    /// Left to subclasses, since MarketPack carries a product id and price rather than an in-game
    /// cost.
    /// </summary>
    public abstract void BuyCurrencyPack(MarketPack<ICurrency> currencyPack, Action onSuccess, Action onFail);
}
