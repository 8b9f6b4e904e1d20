using UnityEngine;

/// <summary>
/// Interface for saving game coins
/// </summary>
public interface IStoreStorage
{
    void SaveItem(IStoreItem storeItem);
    /// <summary>
    /// Takes no id, so the item is selected by type T alone.
    /// </summary>
    T LoadItem<T>() where T : IStoreItem;
}
