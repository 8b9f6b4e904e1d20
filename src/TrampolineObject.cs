/*
 * Trampoline that is frozen and unsimulated until activated. On activation it becomes a dynamic
 * body and swaps its root collider for its child colliders. Deactivation reverses this.
 */
using UnityEngine;

public class TrampolineObject : BaseObject
{
    [SerializeField]
    private Rigidbody2D _trampPart;
    [SerializeField]
    private GameObject _tampCollider;

    #region Base

    public override void Start()
    {
        // Static and unsimulated at start keeps the part in place while the object is inactive.
        _trampPart.bodyType = RigidbodyType2D.Static;
        _trampPart.simulated = false;

        base.Start();
    }

    public override void Activate()
    {
        _trampPart.bodyType = RigidbodyType2D.Dynamic;
        _trampPart.simulated = true;
        // Enabled before the loop, because GetComponentsInChildren skips inactive objects by
        // default and this object's colliders would otherwise be missed.
        _tampCollider.SetActive(true);

        base.Activate();
        // The list includes this object's own collider, which is why the next line turns it off
        // again afterward.
        foreach (var p in GetComponentsInChildren<Collider2D>())
        {
            p.enabled = true;
        }
        GetComponent<Collider2D>().enabled = false;
    }

    public override void Deactivate()
    {
        _trampPart.bodyType = RigidbodyType2D.Static;
        _trampPart.simulated = false;
        // Deactivated before the loop, so that object's colliders are left out of it.
        _tampCollider.SetActive(false);

        base.Deactivate();

        foreach (var p in GetComponentsInChildren<Collider2D>())
        {
            p.enabled = false;
        }
        GetComponent<Collider2D>().enabled = true;
    }

    #endregion
}
