/*
 * Forwards each 2D collision on this object to the IChildCollisionHandler on Parent, passing
 * itself so the handler knows which child was hit.
 */
using UnityEngine;

/// <summary>
/// Steps on collision to notify parent
/// </summary>
public class ChildCollisonToParent : MonoBehaviour
{
    public GameObject Parent;

    private void OnCollisionEnter2D(Collision2D collisionInfo)
    {
        var handler = Parent.GetComponent<IChildCollisionHandler>();
        if (handler != null)
        {
            handler.OnChildObjectCollisionEnter2D(collisionInfo, gameObject);
        }
    }
}
