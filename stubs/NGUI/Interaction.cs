// Stand-in for NGUI's input side (UICamera, UIButton, UIInput, UIDragDropItem, UIScrollView,
// UICenterOnChild, UIPlayTween): the host reports hovers and drags; the components keep or apply them.
using UnityEngine;

public class UICamera : MonoBehaviour
{
    /// <summary>
    /// The object under the pointer; the host sets it.
    /// </summary>
    public static GameObject hoveredObject;
}

public class UIButton : MonoBehaviour
{
    [SerializeField] private bool _isEnabled = true;

    public bool isEnabled
    {
        get { return _isEnabled; }
        set { _isEnabled = value; }
    }
}

public class UIInput : MonoBehaviour
{
    [SerializeField] private string _value = "";

    public string value
    {
        get { return _value; }
        set { _value = value; }
    }
}

/// <summary>
/// The host drives a drag with HostPress, HostDrag (each delta moves the item's local position, as
/// NGUI does) and HostRelease, which drops the item on UICamera.hoveredObject.
/// </summary>
public class UIDragDropItem : MonoBehaviour
{
    private bool _isPressed;

    protected virtual void Start()
    {
    }

    public void HostPress()
    {
        _isPressed = true;
    }

    public void HostDrag(Vector2 delta)
    {
        if (_isPressed)
        {
            OnDragDropMove(delta);
        }
    }

    public void HostRelease()
    {
        if (_isPressed)
        {
            _isPressed = false;
            OnDragDropRelease(UICamera.hoveredObject);
        }
    }

    protected virtual void OnDragDropMove(Vector3 delta)
    {
        transform.localPosition += delta;
    }

    /// <summary>
    /// The item stays where it was dropped, as NGUI leaves it when the surface is no drop container.
    /// </summary>
    protected virtual void OnDragDropRelease(GameObject surface)
    {
    }
}

public class UIScrollView : MonoBehaviour
{
    /// <summary>
    /// Local units the content moves for one unit of scroll delta.
    /// </summary>
    private const float ScrollFactor = 100f;

    [SerializeField] private Vector3 _startPosition;
    [SerializeField] private bool _hasStart;

    /// <summary>
    /// Puts the content back where it was at the first call.
    /// </summary>
    public void ResetPosition()
    {
        if (!_hasStart)
        {
            _startPosition = transform.localPosition;
            _hasStart = true;
        }
        transform.localPosition = _startPosition;
    }

    /// <summary>
    /// A negative delta moves the content up, like turning a mouse wheel down.
    /// </summary>
    public void Scroll(float delta)
    {
        transform.localPosition += new Vector3(0f, -delta * ScrollFactor, 0f);
    }
}

public class UICenterOnChild : MonoBehaviour
{
    /// <summary>
    /// Moves the nearest UIScrollView above this object vertically so this object sits at its origin.
    /// </summary>
    public void Recenter()
    {
        for (Transform t = transform.parent; t != null; t = t.parent)
        {
            UIScrollView view = t.GetComponent<UIScrollView>();
            if (view != null)
            {
                float offset = view.transform.InverseTransformPoint(transform.position).y;
                view.transform.localPosition -= new Vector3(0f, offset, 0f);
                return;
            }
        }
    }
}

public class UIPlayTween : MonoBehaviour
{
    public GameObject tweenTarget;

    /// <summary>
    /// Stands in for playing the target's tweens: forward shows the target, reverse hides it.
    /// </summary>
    public void Play(bool forward)
    {
        if (tweenTarget != null)
        {
            tweenTarget.SetActive(forward);
        }
    }
}
