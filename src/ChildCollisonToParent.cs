using UnityEngine;

/// <summary>
/// Steps on collision to notify parent
/// </summary>
public class ChildCollisonToParent : MonoBehaviour
{
    public GameObject Parent;

    /// <summary>
    /// Forwards only collision enter events, and only when the parent implements
    /// IChildCollisionHandler.
    /// </summary>
    private void OnCollisionEnter2D(Collision2D collisionInfo)
    {
        var parent = Parent.GetComponent<IChildCollisionHandler>();
        if (parent != null)
        {
            parent.OnChildObjectCollisionEnter2D(collisionInfo, gameObject);
        }
    }
}
