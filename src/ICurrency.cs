using UnityEngine;

/// <summary>
/// Interface for currency
/// </summary>
public interface ICurrency : IStoreItem
{
    /// <summary>
    /// Amount is a float, unlike IGood, whose Amount is an int.
    /// </summary>
    float Amount { get; set; }
}
