/*
 * Drives a two-edged piece that closes and sends one puff of wind when a child edge is hit during
 * play. Activate moves collision from the root collider to the edge and body colliders, and
 * Deactivate reverses this and opens the edges again. A child collision reaches
 * OnChildObjectCollisionEnter2D and starts CloseFur at most once until Deactivate clears
 * _isClosed.
 */
using System;
using System.Collections;
using UnityEngine;

public class FurObject : BaseObject, IChildCollisionHandler
{
	public override void Start()
	{
		base.Start();
	}

	public override void Activate()
	{
		base.Activate();
		WindEffector.SetActive(false);
		GetComponent<Collider2D>().enabled = false;
		TopEdge.GetComponent<Collider2D>().enabled = true;
		BottomEdge.GetComponent<Collider2D>().enabled = true;
		Body.GetComponent<Collider2D>().enabled = true;
	}

	public override void Deactivate()
	{
		base.Deactivate();
		GetComponent<Collider2D>().enabled = true;
		TopEdge.GetComponent<Collider2D>().enabled = false;
		BottomEdge.GetComponent<Collider2D>().enabled = false;
		Body.GetComponent<Collider2D>().enabled = false;
		TopEdge.transform.localEulerAngles = new Vector3(TopEdge.transform.localEulerAngles.x, TopEdge.transform.localEulerAngles.y, 0);
		BottomEdge.transform.localEulerAngles = new Vector3(BottomEdge.transform.localEulerAngles.x, BottomEdge.transform.localEulerAngles.y, 0);
		Fun.transform.localScale = Vector3.one;
		_isClosed = false;
	}
	
	public override void SetSpriteColor(Color color)
	{
		TopEdge.GetComponent<SpriteRenderer>().color = color;
		BottomEdge.GetComponent<SpriteRenderer>().color = color;
		Fun.GetComponent<SpriteRenderer>().color = color;
		Body.GetComponent<SpriteRenderer>().color = color;
	}

	public void OnChildObjectCollisionEnter2D(Collision2D collisionInfo, GameObject child)
	{
		// Repeated hits after the first are ignored until Deactivate clears this.
		if (_isClosed)
		{
			return;
		}
		if (GameManager.IsGameStarted)
		{
			// Only children with these exact names start the closing.
			if (child.name.Equals("FurBottomEdge") || child.name.Equals("FurTopEdge"))
			{
				StartCoroutine(CloseFur());	
			}
		}
	}

	private IEnumerator CloseFur()
	{
		_isClosed = true;
		WindParticles.Play();
		WindEffector.GetComponent<AreaEffector2D>().forceAngle = transform.rotation.eulerAngles.y;
		WindEffector.SetActive(true);
		// The wind effector stays on for one second and is then turned off by name through Invoke.
		Invoke("DeactivateWindEffector", 1);
		// Both edges turn 0.1 degrees per frame, so going from 0 to 12 takes about 120 frames.
		// Deactivation stops the loop partway.
		while (BottomEdge.transform.localEulerAngles.z < 12)
		{
			if (!isActive)
			{
				break;
			} 
			TopEdge.transform.localEulerAngles = new Vector3(TopEdge.transform.localEulerAngles.x, TopEdge.transform.localEulerAngles.y, TopEdge.transform.localEulerAngles.z - 0.1f);
			BottomEdge.transform.localEulerAngles = new Vector3(BottomEdge.transform.localEulerAngles.x, BottomEdge.transform.localEulerAngles.y, BottomEdge.transform.localEulerAngles.z + 0.1f);
			yield return null;
		}
	}

	public void DeactivateWindEffector()
	{
		WindEffector.SetActive(false);
	}
	
	public GameObject TopEdge;

	public GameObject BottomEdge;

	public GameObject Fun;

	public GameObject Body;

	private bool _isClosed;

	public ParticleSystem WindParticles;

	public GameObject WindEffector;
}
