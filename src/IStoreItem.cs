using UnityEngine;

/// <summary>
/// Base interface for store item
/// </summary>
public interface IStoreItem
{
    /// <summary>
    /// Read-only here; ICurrency and IGood extend this with a settable Amount.
    /// </summary>
    string Id { get; }
}
