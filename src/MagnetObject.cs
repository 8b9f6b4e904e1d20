/*
 * Turns on a magnet field, with its particles and looping sound, while active. Deactivate turns
 * the field and its effects off.
 */
using UnityEngine;

public class MagnetObject : BaseObject
{
	public override void Start()
	{
		base.Start();
		ObjectSoundAudioSource.loop = true;
	}

	public override void Activate()
	{
		base.Activate();
		GetComponent<BoxCollider2D>().enabled = true;
		// The box acts as the field's trigger, and the polygon stays solid.
		GetComponent<BoxCollider2D>().isTrigger = true;
		GetComponent<PolygonCollider2D>().isTrigger = false;
		MagneticParticles.SetActive(true);
		ObjectSoundAudioSource.loop = true;
		ObjectSoundAudioSource.Play();
	}

	public override void Deactivate()
	{
		base.Deactivate();
		GetComponent<BoxCollider2D>().enabled = false;
		MagneticParticles.SetActive(false);
		ObjectSoundAudioSource.Stop();
	}

	public GameObject MagneticParticles;
}
