/*
 * Runs a balance whose arm swings freely during play. Rotation queries and Turn act on the arm and
 * not on the root. Activate makes the arm dynamic and saves its pose, and Deactivate makes it
 * kinematic again and restores that pose.
 */
using UnityEngine;

public class ScalesObject : BaseObject
{
	public override void Start()
	{
		base.Start();
		// Set after base.Start, so the scales count as static whatever the base chose.
		IsStatic = true;
	}

	public override void Activate()
	{
		base.Activate();
		GetComponent<Collider2D>().enabled = false;
		ScalesArm.GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Dynamic;
		// The pose is saved at every activation, after the arm becomes dynamic and before it
		// moves.
		_scalesArmStartPosition = ScalesArm.transform.localPosition;
		_scalesArmStartRotation = ScalesArm.transform.eulerAngles;
	}

	public override Vector3 GetRotation()
	{
		return ScalesArm.transform.eulerAngles;
	}

	public override void SetRotation(Vector3 rotation)
	{
		ScalesArm.transform.eulerAngles = rotation;
	}

	public override void Turn()
	{
		// Turning mirrors the arm's tilt, so z at 30 becomes -30.
		ScalesArm.transform.rotation = Quaternion.Euler(new Vector3(ScalesArm.transform.rotation.eulerAngles.x, ScalesArm.transform.rotation.eulerAngles.y, -ScalesArm.transform.rotation.eulerAngles.z));
	}

	public override void Deactivate()
	{
		base.Deactivate();
		GetComponent<Collider2D>().enabled = true;
		ScalesArm.GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
		ScalesArm.transform.localPosition = _scalesArmStartPosition;
		ScalesArm.transform.eulerAngles = _scalesArmStartRotation;
	}

	public override void SetSpriteColor(Color color)
	{
		ScalesLeg.GetComponent<SpriteRenderer>().color = color;
		ScalesArm.GetComponent<SpriteRenderer>().color = color;
		LeftScalepan.GetComponent<SpriteRenderer>().color = color;
		RightScalepan.GetComponent<SpriteRenderer>().color = color;
	}

	public GameObject ScalesLeg;

	public GameObject ScalesArm;

	public GameObject LeftScalepan;

	public GameObject RightScalepan;

	private Vector3 _scalesArmStartPosition;

	private Vector3 _scalesArmStartRotation;
}
