/*
 * Plays its collision sound louder for harder hits, e.g. relative speed 3 with VolumeKoef 6 gives
 * volume 0.5.
 */
using UnityEngine;

public class BallObject : BaseObject
{
	public float VolumeKoef = 6f;

	private void OnCollisionEnter2D(Collision2D col)
	{
		if (ObjectSoundAudioSource)
		{
			ObjectSoundAudioSource.volume = col.relativeVelocity.magnitude / VolumeKoef;
			ObjectSoundAudioSource.Play();
		}
	}
}
