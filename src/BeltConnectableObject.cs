/*
 * Keeps a belt between this object and one other, and puts it back when play starts and stops.
 * Each object keeps one outgoing link, ConnectedObject, and the partner lists it in
 * ConnectedToObjects; Connect and Diconnect keep both sides matched. Start builds the
 * PhysicConnection and must run before Connect, Diconnect, Activate or Update use it. Activate
 * swaps the belt's ends for trigger circles, and Deactivate destroys them and rebuilds the belt
 * between the containers. Update refreshes the belt every frame.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BeltConnectableObject : BaseObject, IConnectableObject
{


	public bool IsConnected
	{
		get
		{
			return ConnectedObject != null;
		}
	}

	public virtual Rigidbody2D ObjectRigibody
	{
		get
		{
			// Subclasses override this so that the recursive kinematic walk changes their moving
			// part.
			return GetComponent<Rigidbody2D>();
		}
	}

	public override void Start()
	{
		_connection = new PhysicConnection(ChainPerfab, gameObject, 0.2f, BeltMaterial, BeltShadowMaterial, 0.1f);
		ConnectedToObjects = new List<BeltConnectableObject>();
		// A target set through ConnectOnStart before Start is linked here, once the connection
		// exists.
		if (_connectOnStartObject != null)
		{
			Connect(_connectOnStartObject.GetComponent<BeltConnectableObject>());
		}
		base.Start();
	}

	public void Connect(IConnectableObject connectableObject)
	{
		// The old link is dropped first, so the guard below leaves the object unlinked and does
		// not restore it.
		Diconnect();
		// This refuses a two-object loop. If B already points at A, then A.Connect(B) returns
		// here. A null or non-belt target casts to null and only disconnects.
		if (ConnectedToObjects.Contains(connectableObject as BeltConnectableObject))
		{
			return;
		}

		ConnectedObject = connectableObject as BeltConnectableObject;
		if (ConnectedObject)
		{
			// The back-reference lets Diconnect and SetKinematicRecursive reach this object from
			// the partner's side.
			ConnectedObject.ConnectedToObjects.Add(this);
			_connection.BuildBelt(true, Container, ConnectedObject.Container);
		}
	}

	public void Connect(GameObject connectableObject)
	{
		_connection.BuildBelt(true, Container, connectableObject);
	}

	public void Diconnect()
	{
		_connection.Destroy();
		if (ConnectedObject != null)
		{
			ConnectedObject.ConnectedToObjects.Remove(this);
		}
		ConnectedObject = null;
	}

	public override void Activate()
	{
		// This sets the flag itself and does not call base.Activate.
		isActive = true;
		if (ConnectedObject != null)
		{
			_connection.Destroy();
			circle1 = new GameObject();
			circle2 = new GameObject();
			circle1.transform.SetParent(Container.transform);
			circle2.transform.SetParent(ConnectedObject.Container.transform);
			circle1.transform.position = Container.transform.position;
			circle2.transform.position = ConnectedObject.Container.transform.position;
			var collider1 = circle1.AddComponent<CircleCollider2D>();
			var collider2 = circle2.AddComponent<CircleCollider2D>();
			collider1.isTrigger = true;
			collider2.isTrigger = true;
			// The trigger radius is the container's collider radius times its x scale, so 0.5 at
			// scale 2 gives 1. SetParent keeps the world transform by default, so the new circle
			// stays at world scale.
			collider1.radius = Container.GetComponent<CircleCollider2D>().radius * Container.transform.lossyScale.x;
			collider2.radius = ConnectedObject.Container.GetComponent<CircleCollider2D>().radius * ConnectedObject.Container.transform.lossyScale.x;
			_connection.BuildBelt(false, circle1, circle2);
		}
	}

	/// <summary>
	/// Walks links in both directions; passing the caller as parent stops the walk from going
	/// straight back, and an object already on the walk ends a longer loop of links.
	/// </summary>
	public void SetKinematicRecursive(bool isKinematic, BeltConnectableObject parent)
	{
		if (_isWalked)
		{
			return;
		}
		// The object is marked before recursing and cleared on the way out. In a loop A→B→C→A, C
		// sees that A is already walked and stops, and a later walk can visit every object again.
		_isWalked = true;
		ObjectRigibody.bodyType = isKinematic ? RigidbodyType2D.Kinematic : RigidbodyType2D.Dynamic;
		if (ConnectedObject && ConnectedObject != parent)
		{
			ConnectedObject.SetKinematicRecursive(isKinematic, this);
		}

		foreach (var connectedToObject in ConnectedToObjects)
		{
			if (connectedToObject && connectedToObject != parent)
			{
				connectedToObject.SetKinematicRecursive(isKinematic, this);
			}
		}
		_isWalked = false;
	}

	public override void Deactivate()
	{
		// This also skips base.Deactivate. The circles made in Activate exist only while linked,
		// and the same check guards their removal.
		isActive = false;
		if (ConnectedObject != null)
		{
			Destroy(circle1);
			Destroy(circle2);
			_connection.Destroy();
			_connection.BuildBelt(true, Container, ConnectedObject.Container);
		}
	}

	public string GetConnectedObjectID()
	{
		if (ConnectedObject != null)
		{
			return ConnectedObject.ObjectID;
		}
		// Returns null when there is no outgoing link.
		return null;
	}

	public void ConnectOnStart(GameObject connectableObject)
	{
		_connectOnStartObject = connectableObject;
	}

	public override void Update()
	{
		_connection.UpdateBelt(!GameManager.IsGameStarted);
		base.Update();
	}

	public Material BeltMaterial;

	public Material BeltShadowMaterial;

	public GameObject ChainPerfab;

	public GameObject Container;

	private PhysicConnection _connection;

	public BeltConnectableObject ConnectedObject;

	public List<BeltConnectableObject> ConnectedToObjects;

	private GameObject _connectOnStartObject;

	private bool _isWalked;

	private GameObject circle1;
	private GameObject circle2;
}
