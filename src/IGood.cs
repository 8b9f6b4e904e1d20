using UnityEngine;

/// <summary>
/// Interface for Good
/// </summary>
public interface IGood : IStoreItem
{
    /// <summary>
    /// Amount is a whole-number count, unlike ICurrency, whose Amount is a float.
    /// </summary>
    int Amount { get; set; }
}
