/*
 * Runs a fan on a roller that can be joined by a belt. FixedUpdate turns the fan on once the
 * roller spins faster than StartVelocity and off once it slows below it. The roller's spin
 * direction sets the sign of the AreaEffector2D force, the animation flag and which wind particles
 * play. Activate and Deactivate switch colliders and save and restore the pose of objects that are
 * not static.
 */
using UnityEngine;

public class CoolerObject : BeltConnectableObject
{
	/// <summary>
	/// The belt's kinematic walk changes the roller's body and not the root's body.
	/// </summary>
	public override Rigidbody2D ObjectRigibody
	{
		get
		{
			return Roller.GetComponent<Rigidbody2D>();
		}
	}

	public override void Start()
	{
		base.Start();
		// Set after base.Start, so this layer replaces any layer set there.
		gameObject.layer = 10;
	}

	public override void Activate()
	{
		base.Activate();
		Roller.GetComponent<Collider2D>().enabled = true;
		if (!IsStatic)
		{
			// The pose is saved at every activation, and Deactivate returns to it.
			startPosition = transform.localPosition;
			startRotation = transform.eulerAngles;
			if (GetComponent<Collider2D>()) GetComponent<Collider2D>().enabled = false;
		}
		GetComponent<BoxCollider2D>().enabled = true;
	}

	public override void Deactivate()
	{
		base.Deactivate();
		if (ObjectSoundAudioSource != null && ObjectSoundAudioSource.isPlaying)
		{
			ObjectSoundAudioSource.Stop();
		}

		Roller.GetComponent<Collider2D>().enabled = false;
		// The roller is left kinematic and still. A later spin then comes only from the belt walk
		// that makes bodies dynamic again.
		Roller.GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
		Roller.GetComponent<Rigidbody2D>().angularVelocity = 0;
		if (!IsStatic)
		{
			transform.localPosition = startPosition;
			transform.eulerAngles = startRotation;
			if (GetComponent<Collider2D>()) GetComponent<Collider2D>().enabled = true;
		}
		Cooler.GetComponent<Animator>().speed = 0;
		Cooler.GetComponent<Animator>().Rebind();
		_isCoolerRuned = false;
		WindParticlesForward.Stop();
		WindParticlesBackward.Stop();
		GetComponent<BoxCollider2D>().enabled = false;
		GetComponent<AreaEffector2D>().enabled = false;
	}

	public void FixedUpdate()
	{
		if (isActive)
		{
			// A speed of exactly StartVelocity matches neither branch, so the current state holds.
			// With 50, a speed of 60 starts the fan and a speed of 40 stops it.
			if (Mathf.Abs(Roller.GetComponent<Rigidbody2D>().angularVelocity) > StartVelocity && !_isCoolerRuned)
			{
				ObjectSoundAudioSource.loop = true;
				ObjectSoundAudioSource.Play();
				Cooler.GetComponent<Animator>().enabled = true;
				Cooler.GetComponent<Animator>().speed = 1;
				Cooler.GetComponent<Animator>().Play("Cooler", -1, 0f);
				_isCoolerRuned = true;
				// A negative angular velocity, meaning clockwise in Unity 2D, reverses the wind.
				// The force becomes -2 and the backward particles play.
				_inverseWind = Roller.GetComponent<Rigidbody2D>().angularVelocity < 0;
				GetComponent<AreaEffector2D>().enabled = true;
				// The wind follows the object's z rotation.
				GetComponent<AreaEffector2D>().forceAngle = transform.rotation.eulerAngles.z;
				if (!_inverseWind)
				{
					GetComponent<AreaEffector2D>().forceMagnitude = 2;
					Cooler.GetComponent<Animator>().SetBool("Inverse", false);
					WindParticlesForward.Play();
				}
				else
				{
					GetComponent<AreaEffector2D>().forceMagnitude = -2;
					Cooler.GetComponent<Animator>().SetBool("Inverse", true);
					WindParticlesBackward.Play();
				}
			}
			else if (Mathf.Abs(Roller.GetComponent<Rigidbody2D>().angularVelocity) < StartVelocity && _isCoolerRuned)
			{
				ObjectSoundAudioSource.Stop();
				Cooler.GetComponent<Animator>().speed = 0;
				Cooler.GetComponent<Animator>().Rebind();
				GetComponent<AreaEffector2D>().enabled = false;
				_isCoolerRuned = false;
				WindParticlesForward.Stop();
				WindParticlesBackward.Stop();
			}
		}
	}
	
	public override void SetSpriteColor(Color color)
	{
		Roller.GetComponent<SpriteRenderer>().color = Cooler.GetComponent<SpriteRenderer>().color = color;
	}

	public GameObject Roller;

	public GameObject Cooler;

	public ParticleSystem WindParticlesForward;

	public ParticleSystem WindParticlesBackward;

	public LayerMask WindMask;

	private bool _isCoolerRuned;

	private bool _inverseWind;

	public int StartVelocity = 50;

	public int WindForce = 10;
}
