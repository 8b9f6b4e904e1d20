/*
 * Lets a plain roller join a belt and switches its colliders on and off. It saves its pose on
 * Activate and restores it on Deactivate, unless it is static.
 */
using UnityEngine;

public class RollerObject : BeltConnectableObject
{
	/// <summary>
	/// The kinematic walk of the belt changes the roller's body.
	/// </summary>
	public override Rigidbody2D ObjectRigibody
	{
		get
		{
			return Roller.GetComponent<Rigidbody2D>();
		}
	}

	public override void Activate()
	{
		base.Activate();
		Roller.GetComponent<Collider2D>().enabled = true;
		if (!IsStatic)
		{
			startPosition = transform.localPosition;
			startRotation = transform.eulerAngles;
			if (GetComponent<Collider2D>()) GetComponent<Collider2D>().enabled = false;	
		}
	}

	public override void Deactivate()
	{
		base.Deactivate();
		Roller.GetComponent<Collider2D>().enabled = false;
		// Left kinematic until the next belt walk makes it dynamic.
		Roller.GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
		if (!IsStatic)
		{
			transform.localPosition = startPosition;
			transform.eulerAngles = startRotation;
			if (GetComponent<Collider2D>()) GetComponent<Collider2D>().enabled = true;	
		}
	}
	
	public override void SetSpriteColor(Color color)
	{
		Roller.GetComponent<SpriteRenderer>().color = color;
	}

	public GameObject Roller;
}
