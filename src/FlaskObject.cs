/*
 * Lets a flask shatter into loose parts when a dynamic game object hits it during play, and puts
 * it back together on Deactivate. Start records each part's local pose and keeps the parts
 * kinematic and unsimulated. Collision or trigger entry both lead to Explode, which breaks the
 * flask at most once per activation and raises OnMechanicActivate. Deactivate restores the parts
 * and the crystal's scale and colour.
 */
using System.Collections;
using UnityEngine;

public class FlaskObject : BaseObject
{
	public override void Start()
	{
		_crystalIntitialScale = Crystal.transform.localScale;
		_crystalIntitialColor = Crystal.GetComponent<SpriteRenderer>().color;
		_initialPartsPosition = new Vector3[Parts.Length];
		_initialPartsRotation = new Vector3[Parts.Length];
		for (int i = 0; i < Parts.Length; i++)
		{
			_initialPartsPosition[i] = Parts[i].transform.localPosition;
			_initialPartsRotation[i] = Parts[i].transform.eulerAngles;
			Parts[i].GetComponent<Collider2D>().enabled = true;
			Parts[i].bodyType = RigidbodyType2D.Kinematic;
			Parts[i].simulated = false;
		}
		base.Start();
	}

	public override void Activate()
	{
		_isBreaked = false;
		IsMechanicActivated = false;
		base.Activate();
		// The flask is solid while intact, and Explode turns it into a trigger when it breaks.
		GetComponent<Collider2D>().isTrigger = false;
		foreach (var rigidbody in Parts)
		{
			rigidbody.GetComponent<Collider2D>().enabled = false;
		}
	}

	public override void Deactivate()
	{
		for (int i = 0; i < Parts.Length; i++)
		{
			Parts[i].transform.localPosition = _initialPartsPosition[i];
			Parts[i].transform.eulerAngles = _initialPartsRotation[i];
			Parts[i].bodyType = RigidbodyType2D.Kinematic;
			Parts[i].simulated = false;
			Parts[i].GetComponent<Collider2D>().enabled = false;
		}
		Crystal.transform.localScale = _crystalIntitialScale;
		Crystal.GetComponent<SpriteRenderer>().color = _crystalIntitialColor;
		base.Deactivate();
	}

	private void OnCollisionEnter2D(Collision2D collision)
	{
		StartCoroutine(Explode(collision.collider));
	}

	public override void OnTriggerEnter2D(Collider2D coll)
	{
		StartCoroutine(Explode(coll));		
	}

	/// <summary>
	/// Waiting one fixed step lets physics settle first. Two coroutines started together run one
	/// after another, so the first sets _isBreaked and the second fails the check.
	/// </summary>
	private IEnumerator Explode(Collider2D coll)
	{
		yield return new WaitForFixedUpdate();
		// Only something with a dynamic Rigidbody2D and a BaseObject breaks it, and only while the
		// flask is active.
		if (coll.GetComponent<Rigidbody2D>() != null && coll.GetComponent<Rigidbody2D>().bodyType == RigidbodyType2D.Dynamic && coll.GetComponent<BaseObject>() != null && isActive && !_isBreaked)
		{
			GetComponent<Collider2D>().isTrigger = true;
			_isBreaked = true;
			if (Crystal.activeSelf)
			{
				Crystal.GetComponent<Animation>().Play();
			}

			foreach (var rigidbody in Parts)
			{
				rigidbody.GetComponent<Collider2D>().enabled = true;
				rigidbody.bodyType = RigidbodyType2D.Dynamic;
				rigidbody.simulated = true;
				// Vector3.one * 10 becomes the 2D force (10, 10), applied at the flask centre, so
				// each part gets a push plus a spin that depends on its offset.
				rigidbody.AddForceAtPosition(Vector3.one * 10f, transform.position);
			}
			IsMechanicActivated = true;
			if (OnMechanicActivate != null)
			{
				OnMechanicActivate();
			}
		}
	}

	public Rigidbody2D[] Parts;

	public GameObject Crystal;

	private Vector3[] _initialPartsPosition;

	private Vector3[] _initialPartsRotation;

	private Vector3 _crystalIntitialScale;

	private Color _crystalIntitialColor;

	private bool _isBreaked;
}
