/*
 * Balloon that floats upward until Explode plays its pop animation and sound once, then hides its
 * sprite, collider and shadow and lets the body fall; Deactivate restores the floating state for
 * the next run.
 */
using UnityEngine;

public class BalloonObject : RopeConnectableObject
{
	public bool IsExploded { get; private set; }

	public override void Activate()
	{
		base.Activate();
		IsExploded = false;
	}

	public override void Deactivate()
	{
		base.Deactivate();
		GetComponent<SpriteRenderer>().enabled = true;
		GetComponent<PolygonCollider2D>().enabled = true;
		// A negative gravity scale makes the body rise while the balloon is intact.
		GetComponent<Rigidbody2D>().gravityScale = -1.5f;
		GetComponent<Animator>().speed = 0f;
		// Speed 0 plus Rebind holds the animator at its initial pose until Explode.
		GetComponent<Animator>().Rebind();
		GetComponent<Shadow>().enabled = true;
	}

	public void Explode()
	{
		if (!IsExploded)
		{
			GetComponent<Animator>().enabled = true;
			GetComponent<Animator>().speed = 1f;
			GetComponent<Animator>().Play("balloon", -1, 0f);
			// A single call after 0.2 s, so the pop animation shows before the sprite and collider
			// vanish.
			Invoke("Exploded", 0.2f);
			ObjectSoundAudioSource.Play();
			IsExploded = true;
		}
	}

	private void Exploded()
	{
		GetComponent<SpriteRenderer>().enabled = false;
		GetComponent<PolygonCollider2D>().enabled = false;
		// The body stays simulated, now pulled down by normal gravity.
		GetComponent<Rigidbody2D>().gravityScale = 1f;
		GetComponent<Shadow>().enabled = false;
	}
}
