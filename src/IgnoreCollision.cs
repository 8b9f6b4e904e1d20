using UnityEngine;

/// <summary>
/// Ignores collision between start collider and specified one
/// </summary>
public class IgnoreCollision : MonoBehaviour
{
    public Collider2D Ignored;
    void Start()
    {
        // Applied once at Start. This object needs its own Collider2D.
        Physics2D.IgnoreCollision(GetComponent<Collider2D>(), Ignored);
    }

    void Update()
    {

    }
}
