/*
 * Holds a fixed good amount and a currency price, and buys by calling the store manager's BuyGood
 * with its own type parameters.
 */
using System;
using UnityEngine;

public class VirtualPack<TCurrency, TGood>  
    where TCurrency : ICurrency
    where TGood : IGood
{
    public VirtualPack (int goodAmount, float price)
    {
        GoodAmount = goodAmount;
        Price = price;
    }

    public int GoodAmount { get; private set; }
    public float Price { get; private set; }

    public void Buy(BaseStoreManager storeManager, Action onSuccess, Action onFail) 
    {
        // The pack adds no logic of its own, so the balance check, clamping and callbacks all come
        // from BaseStoreManager.BuyGood.
        storeManager.BuyGood<TGood, TCurrency>(GoodAmount, Price, onSuccess, onFail);
    }
}
