/*
 * Moves ConnectedElement in the game world so it stays under this NGUI item while it is dragged.
 * Start looks up both cameras by object name.
 */
using UnityEngine;

public class DragControl : UIDragDropItem
{
	public GameObject ConnectedElement;	
	private Camera _gameCamera ;
	private Camera _uiCamera ;
	
	protected override void Start ()
	{
		base.Start ();
		_gameCamera = GameObject.Find ("GameCamera").GetComponent <Camera > ();
		_uiCamera	= GameObject.Find ("UICamera").GetComponent <Camera > ();
	}
	protected override void OnDragDropMove (  Vector3 delta )
	{
		base.OnDragDropMove (delta);
		if ( ConnectedElement != null)
		{
			// The UI position goes to screen space through the UI camera, then into the game world
			// through the game camera, with z forced to 0.
			var uiPos = _uiCamera.WorldToScreenPoint (transform.position);
			var worldPos = _gameCamera.ScreenToWorldPoint ( uiPos );
			ConnectedElement.transform.position = new Vector3 (worldPos.x , worldPos.y , 0);
		}
	}

	void Update()
	{

	}
}
