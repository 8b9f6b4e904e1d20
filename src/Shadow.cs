/*
 * Gives a sprite a drop shadow: Start creates a child object named SHADOW showing the parent's
 * sprite tinted black at alpha 50 of 255, offset 0.1 right and down. FixedUpdate keeps its sprite,
 * position, rotation and scale in step, and enabling or disabling the component toggles the
 * shadow.
 */
using UnityEngine;

[RequireComponent(typeof(SpriteRenderer))]
public class Shadow : MonoBehaviour
{
	private GameObject _shadow;

	private SpriteRenderer _shadowSprite;

	private SpriteRenderer _parentSprite;

	private Color _shadowColor = new Color32(0, 0, 0, 50);

	private Vector3 _shadowVector = new Vector3(0.1f, -0.1f, 0f);

	private Vector3 _shadowScale = new Vector3(1f, 1f, 1f);

	private void Start()
	{
		_shadow = new GameObject();
		_shadow.name = "SHADOW";
		_shadow.transform.parent = transform;
		_shadow.transform.position = transform.position + _shadowVector;
		_shadow.transform.localScale = _shadowScale;
		_shadowSprite = _shadow.AddComponent<SpriteRenderer>();
		_parentSprite = GetComponent<SpriteRenderer>();
		_shadowSprite.sprite = _parentSprite.sprite;
		_shadowSprite.color = _shadowColor;
		if (_shadowSprite.sprite.name != _parentSprite.sprite.name)
		{
			_shadowSprite.sprite = _parentSprite.sprite;
		}
		_shadow.transform.position = transform.position + _shadowVector;
		_shadow.transform.rotation = transform.rotation;
		_shadow.transform.localScale = _shadowScale;
	}

	private void FixedUpdate()
	{
		// Sprites are compared by name, so a new sprite with the same name is not copied.
		if (_shadowSprite.sprite.name != _parentSprite.sprite.name)
		{
			_shadowSprite.sprite = _parentSprite.sprite;
		}
		_shadow.transform.position = transform.position + _shadowVector;
		_shadow.transform.rotation = transform.rotation;
		_shadow.transform.localScale = _shadowScale;
	}

	private void OnDisable()
	{
		if (_shadow != null)
		{
			_shadow.SetActive(false);
		}
	}

	private void OnEnable()
	{
		// OnEnable runs before Start on first activation, when the shadow does not exist yet.
		if (_shadow != null)
		{
			_shadow.SetActive(true);
		}
	}
}
