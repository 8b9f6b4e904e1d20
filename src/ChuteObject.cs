/*
 * Flips the enabled state of every Collider2D on the object at each Activate and Deactivate, so
 * the calls must alternate.
 */
using UnityEngine;

public class ChuteObject : BaseObject
{
	public override void Activate()
	{
		base.Activate();
		ToggleColliders();
	}

	public override void Deactivate()
	{
		base.Deactivate();
		ToggleColliders();
	}

	private void ToggleColliders()
	{
		var colliders = GetComponents<Collider2D>();
		foreach (var c in colliders)
		{
			c.enabled = !c.enabled;
		}
	}
}
