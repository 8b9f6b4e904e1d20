/*
 * Keeps a one-way rope from this object's Connector to another object's Connector. Unlike belts,
 * there is no back-reference list, so only this side knows about the link. Start hides the
 * connector sprite, creates the PhysicConnection and links any target set by ConnectOnStart.
 * Activate and Deactivate rebuild the rope, passing a different first argument to BuildRope, and
 * Update refreshes it every frame.
 */
using UnityEngine;

public class RopeConnectableObject : BaseObject, IConnectableObject
{
	public bool IsConnected
	{
		get
		{
			return _connectedObject != null;
		}
	}

	public override void Start()
	{
		// The sprite shows only once Connect runs.
		if (ConnectorSprite != null)
		{
			ConnectorSprite.SetActive(false);
		}
		_connection = CreateConnection();
		if (_connectOnStartObject != null)
		{
			Connect(_connectOnStartObject.GetComponent<RopeConnectableObject>());	
		}
		base.Start();
	}

	private PhysicConnection CreateConnection()
	{
		return new PhysicConnection(ChainPerfab, gameObject, 0.1f, RopeMaterial, RopeShadowMaterial, 0.1f);
	}

	public void Connect(IConnectableObject connectableObject)
	{
		// The new target replaces any old one, and Connect(null) leaves the rope dropped with this
		// object's sprite shown.
		Diconnect();
		_connectedObject = connectableObject as RopeConnectableObject;
		if (ConnectorSprite != null)
		{
			ConnectorSprite.SetActive(true);	
		}
		if (_connectedObject)
		{
			if (_connectedObject.ConnectorSprite != null)
			{
				_connectedObject.ConnectorSprite.SetActive(true);	
			}
			_connection.BuildRope(true, Connector, _connectedObject.Connector);
		}
	}

	public void Connect(GameObject connectableObject)
	{
		_connection.BuildRope(true, Connector, connectableObject);
	}

	public void Diconnect()
	{
		_connection.Destroy();
		// Only the partner's sprite is hidden here, and this object's sprite stays as it is.
		if (_connectedObject && _connectedObject.ConnectorSprite != null)
		{
			_connectedObject.ConnectorSprite.SetActive(false);
		}
		_connectedObject = null;
	}

	public override void Activate()
	{
		isActive = true;
		if (_connectedObject != null)
		{
			// The rope is rebuilt and refreshed once before base.Activate runs.
			_connection.Destroy();
			_connection.BuildRope(false, Connector, _connectedObject.Connector);
			_connection.UpdateRope();
		}
		base.Activate();
	}

	public override void Deactivate()
	{
		isActive = false;
		if (_connectedObject != null)
		{
			_connection.Destroy();
			_connection.BuildRope(true, Connector, _connectedObject.Connector);
			_connection.UpdateRope();
		}
		base.Deactivate();
	}

	public string GetConnectedObjectID()
	{
		if (_connectedObject != null)
		{
			return _connectedObject.ObjectID;
		}
		return null;
	}

	public void ConnectOnStart(GameObject connectableObject)
	{
		_connectOnStartObject = connectableObject;
	}

	public override void Update()
	{
		// This runs every frame whether or not the game has started.
		_connection.UpdateRope();
		base.Update();
	}

	public Material RopeMaterial;

	public Material RopeShadowMaterial;

	public GameObject ChainPerfab;

	public GameObject Container;

	public GameObject Connector;

	public GameObject ConnectorSprite;

	private GameObject _connectOnStartObject;

	private PhysicConnection _connection;

	private RopeConnectableObject _connectedObject;
}
