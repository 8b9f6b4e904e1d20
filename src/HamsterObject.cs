/*
 * Runs a hamster wheel that can drive a belt. A trigger entry during play starts the wheel's
 * HingeJoint2D motor, its animation and a looping sound. Mirroring, both at Start for objects
 * turned past 100 degrees in y and in Turn, reverses the motor direction. Activate makes the belt
 * chain dynamic, and Deactivate stops the motor and restores the pose.
 */
using UnityEngine;

public class HamsterObject : BeltConnectableObject
{
	public override Rigidbody2D ObjectRigibody
	{
		get
		{
			return HumsterWheel.GetComponent<Rigidbody2D>();
		}
	}

	public override void Start()
	{
		base.Start();
		// An object mirrored by 180 degrees in y gets its motor speed negated, so it still turns
		// the right way.
		if (transform.eulerAngles.y > 100)
		{
			var hingeJoint = HumsterWheel.GetComponent<HingeJoint2D>();
			// The motor is a struct, so it is copied, changed and assigned back.
			var motor = hingeJoint.motor;
			motor.motorSpeed = -hingeJoint.motor.motorSpeed;
			hingeJoint.motor = motor;
			hingeJoint.useMotor = false;
		}
	}

	public override void Turn()
	{
		// Negating z keeps the hamster on the visible side after the flip.
		Humster.transform.localPosition = new Vector3(Humster.transform.localPosition.x, Humster.transform.localPosition.y, -Humster.transform.localPosition.z);
		var hingeJoint = HumsterWheel.GetComponent<HingeJoint2D>();
		var motor = hingeJoint.motor;
		motor.motorSpeed = -hingeJoint.motor.motorSpeed;
		hingeJoint.motor = motor;
		hingeJoint.useMotor = false;
		base.Turn();
	}

	public override void Activate()
	{
		base.Activate();
		HumsterWheel.GetComponent<Collider2D>().enabled = true;
		// The walk starts at this object, so it makes the wheel and every belt partner dynamic.
		SetKinematicRecursive(false, this);
		if (!IsStatic)
		{
			startPosition = transform.localPosition;
			startRotation = transform.eulerAngles;	
		}
	}

	private void OnTriggerEnter2D(Collider2D other)
	{
		if (isActive)
		{
			// Layer 8 never starts the wheel.
			if (other.gameObject.layer == 8)
			{
				return;
			}
			ObjectSoundAudioSource.loop = true;
			ObjectSoundAudioSource.Play();
			Humster.GetComponent<Animator>().enabled = true;
			HumsterWheel.GetComponent<HingeJoint2D>().useMotor = true;
			// The trigger is turned off after the first start, so it fires once per activation.
			GetComponent<Collider2D>().enabled = false;
		}
	}

	public override void Deactivate()
	{
		base.Deactivate();
		Humster.GetComponent<Animator>().enabled = false;
		HumsterWheel.GetComponent<HingeJoint2D>().useMotor = false;
		HumsterWheel.GetComponent<Collider2D>().enabled = false;
		HumsterWheel.GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;

		if (!IsStatic)
		{
			transform.localPosition = startPosition;
			transform.eulerAngles = startRotation;
		}
		if (GetComponent<Collider2D>()) GetComponent<Collider2D>().enabled = true;
		ObjectSoundAudioSource.Stop();
	}
	
	public override void SetSpriteColor(Color color)
	{
		Humster.GetComponent<SpriteRenderer>().color = HumsterWheel.GetComponent<SpriteRenderer>().color = color;
	}

	public GameObject Humster;

	public GameObject HumsterWheel;
}
