using UnityEngine;

/// <summary>
/// Interface for connection of 2 gameobject
/// </summary>
public interface IConnectableObject
{
    /// <summary>
    /// Overloads accept either another connectable object or a plain GameObject.
    /// </summary>
    void Connect(IConnectableObject connectableObject);
    void Connect(GameObject connectableObject);
    void ConnectOnStart(GameObject connectableObject);
    string GetConnectedObjectID();
    void Diconnect();
}
