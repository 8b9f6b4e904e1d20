/*
 * Holds an immutable product id and price for a real-money currency pack.
 */
using UnityEngine;

public class MarketPack<TCurrency> where TCurrency : ICurrency
{
    public MarketPack(string productId, float price)
    {
        ProductId = productId;
        Price = price;
    }

    public string ProductId { get; private set; }
    public float Price { get; private set; }
}
