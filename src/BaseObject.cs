/*
 * Base behaviour for placeable level objects: Start finds the feedback control by scene name,
 * creates an AudioSource for the object's sound, greens or hides hint objects and puts an outline
 * material on draggable sprites. Activate and Deactivate switch between a run (dynamic body, solid
 * collider) and placement (static body, trigger collider, position and rotation restored). While
 * pressed and inactive, LateUpdate drags the object toward the pointer, keeping the grab offset
 * from OnPress, and clamps it to the feedback control's screen bounds. Trigger callbacks flag
 * overlap with other BaseObjects as a forbidden position while this object is the feedback
 * control's active object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;

public class BaseObject : MonoBehaviour
{
	public delegate void OnMechanicActivateDelegate();

	private const float defaultDPI = 72f;

	private const float dpcmFactor = 2.54f;

	public string ObjectID;

	public OnMechanicActivateDelegate OnMechanicActivate;

	public bool IsStatic;

	public bool IsDraggable;

	public bool IsRotatable;

	public bool IsConnectable;

	public bool IsTurnable;

	public FeedbackControl FeedbackCntrol;

	public AudioClip ObjectSound;

	public AudioMixerGroup ObjectSoundMixerGroup;

	/// <summary>
	/// Created in Start only when both ObjectSound and ObjectSoundMixerGroup are set, so users of
	/// it check for null.
	/// </summary>
	protected AudioSource ObjectSoundAudioSource;

	public bool SoundEffectEnabled = true;

	public float SoundEffectVolume = 1f;

	/// <summary>
	/// Captured by Activate and restored by Deactivate, so after a run the object returns to where
	/// it was placed.
	/// </summary>
	protected Vector3 startPosition;

	protected Vector3 startRotation;

	protected bool isActive;

	private Camera _gameCamera;

	private Camera _uiCamera;

	private Vector3 _dragOffsetPosition;

	private bool _isPressed;

	public bool ForbiddenPosition;

	private Vector3 _startDragPosition;

	private bool _isTweening;

	public bool isHintObject;

	/// <summary>
	/// Time.fixedTime of the last press; LateUpdate starts dragging only once more than 0.3 s has
	/// passed since then.
	/// </summary>
	private float _pressStartTime;

	private List<SpriteRenderer> _renderers;

	private Vector3 prevMousePos = Vector3.zero;

	public ToolBoxItem ToolBoxItem { get; set; }

	public bool IsMechanicActivated { get; protected set; }

	public bool IsDragging { get; set; }

	public virtual void Start()
	{
		// An empty ObjectID gets a fresh GUID so each object carries an identifier.
		if (string.IsNullOrEmpty(ObjectID))
		{
			ObjectID = System.Guid.NewGuid().ToString();
		}
		_gameCamera = GameObject.Find("GameCamera").GetComponent<Camera>();
		_uiCamera = GameObject.Find("UICamera").GetComponent<Camera>();
		FeedbackCntrol = GameObject.Find("FeedbackControl").GetComponent<FeedbackControl>();
		// Hint objects get no sound outside editor mode.
		if (ObjectSound && ObjectSoundMixerGroup && (!isHintObject || GameManager.IsEditorMode))
		{
			ObjectSoundAudioSource = gameObject.AddComponent<AudioSource>();
			ObjectSoundAudioSource.clip = ObjectSound;
			ObjectSoundAudioSource.outputAudioMixerGroup = ObjectSoundMixerGroup;
			ObjectSoundAudioSource.playOnAwake = false;
			ObjectSoundAudioSource.enabled = SoundEffectEnabled;
			ObjectSoundAudioSource.volume = SoundEffectVolume;
		}
		if (isHintObject)
		{
			if (GameManager.IsEditorMode)
			{
				SetSpriteColor(Color.green);
			}
			else
			{
				SetObjectAsHint();
			}
		}
		LoadRenderers();
		SetOutline();
	}

	public virtual Vector3 GetRotation()
	{
		return transform.eulerAngles;
	}

	public virtual void SetRotation(Vector3 rotation)
	{
		transform.eulerAngles = rotation;
	}

	public virtual void Activate()
	{
		// Hint objects outside editor mode are skipped, so they stay static and transparent
		// through a run.
		if (!isHintObject || GameManager.IsEditorMode)
		{
			isActive = true;
			startPosition = transform.localPosition;
			startRotation = transform.eulerAngles;
			if (!IsStatic && GetComponent<Rigidbody2D>())
			{
				GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Dynamic;
			}
			if (GetComponent<Collider2D>())
			{
				// Colliders are solid during a run; Deactivate makes them triggers again so placed
				// objects overlap instead of pushing each other, which the trigger callbacks rely
				// on.
				GetComponent<Collider2D>().isTrigger = false;
			}
		}
	}

	public virtual void Deactivate()
	{
		if (!isHintObject || GameManager.IsEditorMode)
		{
			isActive = false;
			if (ObjectSoundAudioSource != null)
			{
				ObjectSoundAudioSource.Stop();
			}
			transform.localPosition = startPosition;
			transform.eulerAngles = startRotation;
			if (!IsStatic && GetComponent<Rigidbody2D>())
			{
				GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Static;
			}
			if (GetComponent<Collider2D>())
			{
				GetComponent<Collider2D>().isTrigger = true;
			}
		}
	}

	public void SetFeedbackControlPosition()
	{
		if (FeedbackCntrol == null)
		{
			FeedbackCntrol = GameObject.Find("FeedbackControl").GetComponent<FeedbackControl>();
		}
		// The feedback control is retargeted only when it points at another object.
		if (FeedbackCntrol.ActiveObject != GetComponent<BaseObject>())
		{
			FeedbackCntrol.SetActiveGameObject(GetComponent<BaseObject>());
		}
	}

	private void LoadRenderers()
	{
		_renderers = new List<SpriteRenderer>();
		SpriteRenderer ownRenderer = GetComponent<SpriteRenderer>();
		if (ownRenderer != null)
		{
			_renderers.Add(ownRenderer);
		}
		_renderers.AddRange(gameObject.GetComponentsInChildren<SpriteRenderer>());
	}

	private void SetOutline()
	{
		Material material = Resources.Load("Materials/SpriteOutline", typeof(Material)) as Material;
		if (!IsDraggable || GameManager.IsEditorMode)
		{
			return;
		}
		foreach (SpriteRenderer renderer in _renderers)
		{
			if (!renderer.gameObject.name.StartsWith("SHADOW"))
			{
				renderer.material = material;
			}
		}
	}

	public virtual void SetSpriteColor(Color color)
	{
		// Start calls this for hint objects before LoadRenderers runs, so the list is loaded here
		// when still null.
		if (_renderers == null)
		{
			LoadRenderers();
		}
		foreach (SpriteRenderer renderer in _renderers)
		{
			// Null entries and objects named exactly SHADOW are skipped.
			if (renderer != null && renderer.gameObject.name != "SHADOW")
			{
				renderer.color = color;
			}
		}
	}

	/// <summary>
	/// Coroutine for StartCoroutine: each repeat fades a green tint from alpha 0 to 255 in 52 steps
	/// of 5, holds 0.1 s, then fades back to 0, each step waiting at least 0.005 s.
	/// </summary>
	public IEnumerator SetSpriteAnimColor(int repeats)
	{
		int i = 0;
		while (i < repeats)
		{
			for (int j = 0; j <= 255; j += 5)
			{
				Color32 color = new Color32(0, byte.MaxValue, 0, (byte)j);
				SetSpriteColor(color);
				yield return new WaitForSeconds(0.005f);
			}
			yield return new WaitForSeconds(0.1f);
			for (int j = 255; j >= 0; j -= 5)
			{
				Color32 color = new Color32(0, byte.MaxValue, 0, (byte)j);
				SetSpriteColor(color);
				yield return new WaitForSeconds(0.005f);
			}
			i++;
		}
	}

	/// <summary>
	/// Same fade cycle as SetSpriteAnimColor, in red.
	/// </summary>
	public IEnumerator SetAnimForbidden(int repeats)
	{
		int i = 0;
		while (i < repeats)
		{
			for (int j = 0; j <= 255; j += 5)
			{
				Color32 color = new Color32(byte.MaxValue, 0, 0, (byte)j);
				SetSpriteColor(color);
				yield return new WaitForSeconds(0.005f);
			}
			yield return new WaitForSeconds(0.1f);
			for (int j = 255; j >= 0; j -= 5)
			{
				Color32 color = new Color32(byte.MaxValue, 0, 0, (byte)j);
				SetSpriteColor(color);
				yield return new WaitForSeconds(0.005f);
			}
			i++;
		}
	}

	public void Press(bool isPressed, bool interactImmediatly)
	{
		OnPress(isPressed);
		if (interactImmediatly)
		{
			// Backdating the press by 0.4 s exceeds LateUpdate's 0.3 s hold threshold, so dragging
			// starts on the next frame.
			_pressStartTime = Time.fixedTime - 0.4f;
		}
	}

	public void OnPress(bool isPressed)
	{
		if (isPressed)
		{
			_pressStartTime = Time.fixedTime;
		}
		_isPressed = isPressed;
		if (IsDraggable && !GameManager.IsGameStarted)
		{
			if (isPressed)
			{
				_startDragPosition = transform.localPosition;
				// Offset from the pointer's world point, so the object keeps the spot where it was
				// grabbed instead of jumping its centre to the pointer.
				_dragOffsetPosition = transform.position - Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, 0f));
				SetFeedbackControlPosition();
			}
		}
		else if (isPressed)
		{
			// Pressing a non-draggable object, or any object once the game has started, hides the
			// feedback control.
			FeedbackCntrol.Disable();
		}
	}

	public virtual void OnTriggerEnter2D(Collider2D coll)
	{
		// Only while placing (inactive) and only for the object the feedback control is tracking
		// does touching another BaseObject count as forbidden.
		if (!isActive && coll.gameObject.GetComponent<BaseObject>() != null && FeedbackCntrol != null && FeedbackCntrol.ActiveObject == this)
		{
			SetForbiddenPosition(true);
		}
	}

	private void OnTriggerExit2D(Collider2D coll)
	{
		if (!isActive && coll.gameObject.GetComponent<BaseObject>() != null && FeedbackCntrol != null && FeedbackCntrol.ActiveObject == this)
		{
			SetForbiddenPosition(false);
		}
	}

	private void OnTriggerStay2D(Collider2D coll)
	{
		// Re-asserting each physics step keeps the flag set when the object leaves one overlapped
		// object but still touches another.
		if (!isActive && coll.gameObject.GetComponent<BaseObject>() != null && FeedbackCntrol.ActiveObject == this)
		{
			SetForbiddenPosition(true);
		}
	}

	protected void SetForbiddenPosition(bool forbiddenPosition)
	{
		// Editor mode never marks positions as forbidden.
		if (!GameManager.IsEditorMode)
		{
			ForbiddenPosition = forbiddenPosition;
			FeedbackCntrol.ForbiddenPosition(forbiddenPosition);
		}
	}

	public virtual void Turn()
	{
		// Flips between facing 0 and 180 degrees about y over 0.2 s, e.g. y = 0 tweens to 180 and
		// y = 180 tweens to 0.
		int y = 180;
		if (transform.eulerAngles.y > 10f)
		{
			y = 0;
		}
		TweenRotation.Begin(gameObject, 0.2f, Quaternion.Euler(transform.eulerAngles.x, y, transform.eulerAngles.z));
	}

	public virtual void Update()
	{
	}

	private void LateUpdate()
	{
		// Two or more touches never drag, and the pointer must be held longer than 0.3 s.
		if (_isPressed && !isActive && IsDraggable && Input.touchCount < 2 && Time.fixedTime - _pressStartTime > 0.3f)
		{
			Vector2 position = new Vector3(Input.mousePosition.x, Input.mousePosition.y, 0f);
			Vector2 dragTo = Camera.main.ScreenToWorldPoint(position) + _dragOffsetPosition;
			// Moves part of the way each frame, e.g. at 60 fps t is about 0.17, giving smooth
			// following; z is kept.
			transform.position = Vector3.Lerp(transform.position, new Vector3(dragTo.x, dragTo.y, transform.position.z), Time.deltaTime * 10f);
			Bounds bounds = FeedbackCntrol.ScreenBounds.bounds;
			// Each side is clamped separately: a collider past a bound moves the object so its
			// centre sits one half-size inside that bound.
			if (bounds.max.x < GetComponent<Collider2D>().bounds.max.x)
			{
				transform.position = new Vector3(bounds.max.x - GetComponent<Collider2D>().bounds.extents.x, transform.position.y, transform.position.z);
			}
			if (bounds.min.x > GetComponent<Collider2D>().bounds.min.x)
			{
				transform.position = new Vector3(bounds.min.x + GetComponent<Collider2D>().bounds.extents.x, transform.position.y, transform.position.z);
			}
			if (bounds.max.y < GetComponent<Collider2D>().bounds.max.y)
			{
				transform.position = new Vector3(transform.position.x, bounds.max.y - GetComponent<Collider2D>().bounds.extents.y, transform.position.z);
			}
			if (bounds.min.y > GetComponent<Collider2D>().bounds.min.y)
			{
				transform.position = new Vector3(transform.position.x, bounds.min.y + GetComponent<Collider2D>().bounds.extents.y, transform.position.z);
			}
		}
		prevMousePos = Input.mousePosition;
	}

	public void SetObjectAsHint()
	{
		// Makes a hint inert and invisible during play: static bodies, disabled colliders and
		// shadows, and alpha 0 on every sprite.
		DisableChildrenRigibody();
		DisableChildrenCollider();
		DisableChildrenShadow();
		MakeTransparent();
	}

	private void DisableChildrenShadow()
	{
		foreach (Shadow shadow in gameObject.GetComponentsInChildren<Shadow>())
		{
			shadow.enabled = false;
		}
	}

	protected virtual void MakeTransparent()
	{
		foreach (SpriteRenderer spriteRenderer in gameObject.GetComponentsInChildren<SpriteRenderer>())
		{
			// White with alpha 0, so the sprites keep rendering but show nothing.
			spriteRenderer.color = new Color32(byte.MaxValue, byte.MaxValue, byte.MaxValue, 0);
		}
	}

	private void DisableChildrenCollider()
	{
		foreach (Collider2D collider2D in gameObject.GetComponentsInChildren<Collider2D>())
		{
			collider2D.enabled = false;
		}
	}

	private void DisableChildrenRigibody()
	{
		foreach (Rigidbody2D rigidbody2D in gameObject.GetComponentsInChildren<Rigidbody2D>())
		{
			rigidbody2D.bodyType = RigidbodyType2D.Static;
		}
	}
}
