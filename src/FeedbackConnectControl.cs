/*
 * Drives the connect button of the feedback controls. Pressing it links the active object to a
 * temporary marker that follows the mouse. Releasing it links the object to the connectable under
 * the pointer, or else disconnects it. OnPress hides the other controls while the button is held
 * and calls StartCoonnection or StopConnection. Update moves the marker and the button while
 * _isConnecting is set. The active object and the controls come from the FeedbackControl found by
 * name in Start. Every link change casts that object to IConnectableObject.
 */
using UnityEngine;

public class FeedbackConnectControl : MonoBehaviour 
{
	public GameObject ConnectableTempObject;
	public Color ConnectableElementsColor;
	public LayerMask RayMask;
	public float MaxDistance = 5;

	public Sprite BeltConnectSprite;
	public Sprite BeltDisconnectSprite;
	
	public Sprite RopeConnectSprite;
	public Sprite RopeDisconnectSprite;
	
	private FeedbackControl _feedbackControl;
	private bool _isConnecting = false;

	private Camera _gameCamera ;
	private Camera _uiCamera ;
	private Vector3 _startControlPosition ;
	private bool _IsRopeConnection = false;


	
	void Start () 
	{
		// Start overwrites any inspector value with 20 world units.
		MaxDistance = 20;//wider range to get in
		_feedbackControl = GameObject.Find ("FeedbackControl").GetComponent<FeedbackControl> ();
		_gameCamera = GameObject.Find ("GameCamera").GetComponent <Camera > ();
		_uiCamera	= GameObject.Find ("UICamera").GetComponent <Camera > ();
	}


	/// <summary>
	/// Shows the disconnect sprite when the object is already connected and the connect sprite
	/// otherwise. Belt is checked after rope, so an object with both gets the belt sprite while
	/// _IsRopeConnection stays true.
	/// </summary>
	public void InitSprites ( BaseObject activeObject)
	{
		var control = GetComponent<UI2DSprite> ();
		var rope  = activeObject.GetComponent<RopeConnectableObject> ();
		_IsRopeConnection = false;
		if ( rope )
		{
			control.sprite2D = rope.IsConnected ? RopeDisconnectSprite : RopeConnectSprite;
			_IsRopeConnection = true;
		}
		var belt  = activeObject.GetComponent<BeltConnectableObject > ();
		if ( belt )
		{
			control.sprite2D = belt.IsConnected ? BeltDisconnectSprite : BeltConnectSprite;
		}

	}

	public void OnPress ( bool isPressed )
	{
		// With no active object, no control is hidden and no connection starts.
		if ( _feedbackControl .ActiveObject == null )
		{
			return;
		}
		if ( _feedbackControl .ActiveObject.IsTurnable )
			_feedbackControl .ControlTurn .SetActive ( !isPressed );
		if ( _feedbackControl .ActiveObject.IsRotatable )
			_feedbackControl.ControlRotate.SetActive ( !isPressed);
		_feedbackControl.ControlDelete.SetActive ( !isPressed);
		_feedbackControl.ControlMove.SetActive ( !isPressed);
		// The connect collider stays off for the whole press. StopConnection turns it back on.
		_feedbackControl.ControlConnect.GetComponent<Collider2D > ().enabled = false;

		if ( isPressed)
		{
			StartCoonnection ();
		}
		else
		{
			StopConnection ();
		}
		
	}

	/// <summary>
	/// Tints the other connectables of the same kind. It also saves the button position so that
	/// StopConnection can put the button back.
	/// </summary>
	public void StartCoonnection ( )
	{
		SetConnectableElementsColor (ConnectableElementsColor);
		_startControlPosition = transform.position;
		((IConnectableObject)_feedbackControl .ActiveObject).Diconnect ();
		// The old link is dropped and the object is linked to the marker. The marker is placed
		// under the button by converting from UI world space to screen space, then to game world
		// space with z set to 0.
		ConnectableTempObject.SetActive (true);
		Vector3 uiPos = _uiCamera .WorldToScreenPoint(transform.position);
		Vector3 worldPos = _gameCamera .ScreenToWorldPoint ( uiPos);
		ConnectableTempObject .transform .position = new Vector3 (worldPos.x ,worldPos.y , 0);
		((IConnectableObject)_feedbackControl.ActiveObject) .Connect ( ConnectableTempObject);
		_isConnecting = true;
	}
	
	public void StopConnection ( )
	{
		SetConnectableElementsColor (Color.white);
		_isConnecting = false;
		transform.position = _startControlPosition ;
		_feedbackControl.ControlConnect.GetComponent<Collider2D > ().enabled = true;
		_feedbackControl.ControlConnect.GetComponent<UIButton > ().enabled = false;
		_feedbackControl.ControlConnect.GetComponent<UIButton > ().enabled = true;
		ConnectableTempObject.SetActive (false);
		// A release over a UI object tries two targets. First comes the hovered object as a
		// connectable. Second comes a 2D raycast from the pointer toward the active object,
		// limited to the pointer distance and RayMask.
		if ( UICamera .hoveredObject != null)
		{
			var oPos = _gameCamera .ScreenToWorldPoint (Input .mousePosition );
			oPos = new Vector3 ( oPos.x , oPos.y ,0 );
			var distance = Vector3 .Distance ( oPos, _feedbackControl.ActiveObject .transform.position);

			var connectableObject =  UICamera .hoveredObject.GetComponent<IConnectableObject > ();
				if (connectableObject != null)
				{
					((IConnectableObject)_feedbackControl.ActiveObject) .Diconnect ();
					((IConnectableObject)_feedbackControl.ActiveObject) .Connect  (connectableObject);
					InitSprites ( _feedbackControl.ActiveObject );
					return;
				}
			
			var pos = _gameCamera .ScreenToWorldPoint(Input .mousePosition);
			var deltaCon = _feedbackControl.ActiveObject .transform .position - pos ;
			var mouseDistance = Vector2 .Distance ( pos , _feedbackControl.ActiveObject .transform .position);
			RaycastHit2D hit = Physics2D.Raycast(pos , deltaCon, mouseDistance, RayMask );
			Debug .DrawRay ( pos , deltaCon * mouseDistance, Color .yellow);
			// A hit at the active object's own position is ignored, so the active object cannot
			// link to itself through the ray.
			if ( hit.transform != null && _feedbackControl.ActiveObject .transform.position != hit.transform .position )
			{
	
				connectableObject =  hit.transform .GetComponent<IConnectableObject > ();
				if (connectableObject != null)
				{
					((IConnectableObject)_feedbackControl.ActiveObject) .Diconnect ();
					((IConnectableObject)_feedbackControl.ActiveObject) .Connect  (connectableObject);
					InitSprites ( _feedbackControl.ActiveObject );
					return;
				}
			}
		}

		((IConnectableObject)_feedbackControl.ActiveObject) .Diconnect ();
		// Every path that made no link ends here with the object disconnected, including a release
		// with no hovered UI object. The sprite is then refreshed.
		InitSprites ( _feedbackControl.ActiveObject );
		
	}
	void Update()
	{
		if ( _isConnecting )
		{
			var pos = _gameCamera .ScreenToWorldPoint(Input .mousePosition);
			pos = new Vector3 ( pos.x , pos.y ,0 );
			var distance = Vector3.Distance ( pos, _feedbackControl.ActiveObject .transform.position);
			// Ropes follow the pointer without limit. Other links follow it only within
			// MaxDistance of the active object.
			if ( _IsRopeConnection || 
				distance < MaxDistance )
			{
				ConnectableTempObject .transform .position = pos;
				transform.position = _uiCamera .ScreenToWorldPoint (Input .mousePosition);
			}
			else
			{
				// Out of range, the marker is clamped along the line toward the pointer. With the
				// active object at (0,0,0), the pointer at (30,0,0) and MaxDistance 20, the marker
				// goes to (20.1,0,0). The button then moves to the marker's screen position.
				ConnectableTempObject .transform .position = LerpByDistance(_feedbackControl.ActiveObject .transform.position ,pos , MaxDistance+0.1f);
				Vector3 onMouse = _gameCamera.WorldToScreenPoint ( ConnectableTempObject.transform.position);
				transform.position = _uiCamera .ScreenToWorldPoint ( new Vector3 (onMouse .x , onMouse .y , 0));
			}
		}
	}
	
	/// <summary>
	/// Returns the point x units from A toward B. If A equals B, the normalized direction is zero
	/// and A is returned.
	/// </summary>
	public Vector3 LerpByDistance(Vector3 A, Vector3 B, float x)
	{
		return x * Vector3.Normalize(B - A) + A;
	}
	
	private void SetConnectableElementsColor(Color color)
	{
		// An active object that is neither a belt nor a rope leaves the array empty, so nothing is
		// tinted.
		BaseObject[] result = new BaseObject[0];
		if (_feedbackControl.ActiveObject is BeltConnectableObject)
		{
			result = GameObject.FindObjectsOfType<BeltConnectableObject>();
		}
		else if (_feedbackControl.ActiveObject is RopeConnectableObject)
		{
			result = GameObject.FindObjectsOfType<RopeConnectableObject>();
		}
		
		foreach (var item in result)
		{
			if (item != _feedbackControl.ActiveObject)
			{
				// The active object is skipped, and hint objects are tinted only in editor mode.
				if (!item.isHintObject || GameManager.IsEditorMode)
				{
					item.SetSpriteColor(color);
				}
			}
		}
	}
}
