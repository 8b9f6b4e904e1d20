/*
 * Tube whose root collider and two edge colliders swap on activation, so only the edges collide
 * while it is active.
 */
using UnityEngine;

public class TubeObject : BaseObject
{
    public Collider2D edge1;
    public Collider2D edge2;

    #region Base

    public override void Activate()
    {
        // The root collider goes off before the edges come on, and base.Activate runs last.
        GetComponent<Collider2D>().enabled = false;

        edge1.enabled = true;
        edge2.enabled = true;

        base.Activate();
    }

    public override void Deactivate()
    {
        // The edges give way to the root collider again.
        GetComponent<Collider2D>().enabled = true;
        edge1.enabled = false;
        edge2.enabled = false;

        base.Deactivate();
    }

    #endregion
}
