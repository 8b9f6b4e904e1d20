using UnityEngine;

/// <summary>
/// Interface for child
/// collision handling
/// </summary>
public interface IChildCollisionHandler
{
    //Child has connected object
    void OnChildObjectCollisionEnter2D(Collision2D collisionInfo, GameObject child);
}
