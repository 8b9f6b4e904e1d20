/*
 * Gives this UI2DSprite a drop shadow. Start creates a child object whose own UI2DSprite shows the
 * same sprite at the same size. The shadow is tinted black at alpha 50 of 255 and offset by (0.1,
 * -0.1) in world units.
 */
using UnityEngine;

[RequireComponent(typeof(UI2DSprite))]
public class ToolBoxShadow : MonoBehaviour
{
	GameObject _shadow;
	UI2DSprite _shadowSprite;
	UI2DSprite _parentSprite;

	Color _shadowColor = new Color32 ( 0 , 0 , 0 ,50 );
	Vector3 _shadowVector = new Vector3 ( 0.1f , -0.1f , 0 );
	Vector3 _shadowScale = new Vector3 (1,1,1);

	// Use this for initialization
	void Start () 
	{
		_shadow = new GameObject ();
		_shadow.transform.parent = transform;
		_shadow.transform.position = transform.position + _shadowVector;
		_shadow.transform.localScale = _shadowScale;
		_shadowSprite = _shadow.AddComponent<UI2DSprite>();
		_parentSprite = GetComponent<UI2DSprite> ();
		// Sprite, width and height are copied once, so later changes to the parent sprite are not
		// mirrored on the shadow.
		_shadowSprite.sprite2D = _parentSprite.sprite2D;
		_shadowSprite.color = _shadowColor;
		_shadowSprite.width  = _parentSprite.width;
		_shadowSprite.height = _parentSprite.height;
		_shadow.transform.position = transform.position + _shadowVector;
		_shadow.transform.rotation = transform.rotation;
		_shadow.transform.localScale = _shadowScale;
	}
	
	void FixedUpdate () 
	{

	}
}
