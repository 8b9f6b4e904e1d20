using UnityEngine;

/// <summary>
/// The controls around the selected piece while placing: turn, rotate, delete, move and connect,
/// each shown only as the piece allows. This object stays active, since pieces find it by name;
/// only the controls are hidden.
/// </summary>
public class FeedbackControl : MonoBehaviour
{
    public GameObject ControlTurn;
    public GameObject ControlRotate;
    public GameObject ControlDelete;
    /// <summary>
    /// Carries a DragControl that drags the piece; it sits in the middle of the controls.
    /// </summary>
    public GameObject ControlMove;
    /// <summary>
    /// Carries a FeedbackConnectControl, a Collider2D and a UIButton.
    /// </summary>
    public GameObject ControlConnect;
    /// <summary>
    /// Dragged pieces are kept inside these bounds.
    /// </summary>
    public Collider2D ScreenBounds;
    public float RotationStep = 15f;

    private Camera _gameCamera;
    private Camera _uiCamera;
    private Vector3 _moveHomePosition;

    public BaseObject ActiveObject { get; private set; }

    private void Start()
    {
        _moveHomePosition = ControlMove.transform.localPosition;
        Disable();
        _gameCamera = GameObject.Find("GameCamera").GetComponent<Camera>();
        _uiCamera = GameObject.Find("UICamera").GetComponent<Camera>();
    }

    public void SetActiveGameObject(BaseObject obj)
    {
        ActiveObject = obj;
        ControlTurn.SetActive(obj.IsTurnable);
        ControlRotate.SetActive(obj.IsRotatable);
        ControlDelete.SetActive(true);
        ControlMove.SetActive(true);
        ControlMove.GetComponent<DragControl>().ConnectedElement = obj.gameObject;
        ControlConnect.SetActive(obj.IsConnectable);
        if (obj.IsConnectable)
            ControlConnect.GetComponent<FeedbackConnectControl>().InitSprites(obj);
        if (obj.ForbiddenPosition)
            ForbiddenPosition(true);
    }

    public void Disable()
    {
        ActiveObject = null;
        ControlTurn.SetActive(false);
        ControlRotate.SetActive(false);
        ControlDelete.SetActive(false);
        ControlMove.SetActive(false);
        ControlMove.GetComponent<DragControl>().ConnectedElement = null;
        ControlConnect.SetActive(false);
    }

    /// <summary>
    /// A piece in a forbidden spot is tinted red until it is free again.
    /// </summary>
    public void ForbiddenPosition(bool forbidden)
    {
        ActiveObject.SetSpriteColor(forbidden ? new Color(1f, 0f, 0f) : Color.white);
    }

    public void TurnPressed()
    {
        ActiveObject.Turn();
    }

    public void RotatePressed()
    {
        Vector3 rotation = ActiveObject.GetRotation();
        ActiveObject.SetRotation(new Vector3(rotation.x, rotation.y, rotation.z - RotationStep));
    }

    /// <summary>
    /// The piece goes back to the toolbox: its own link and the links to it are dropped first.
    /// </summary>
    public void DeletePressed()
    {
        BaseObject obj = ActiveObject;
        Disable();
        foreach (BaseObject other in FindObjectsOfType<BaseObject>())
        {
            var connectable = other as IConnectableObject;
            if (connectable != null && (other == obj || connectable.GetConnectedObjectID() == obj.ObjectID))
                connectable.Diconnect();
        }
        GameManager.Instance.UpdateToolBox(obj, true);
        Destroy(obj.gameObject);
    }

    /// <summary>
    /// Keeps the controls over the selected piece. The move handle goes back to the middle, so
    /// each drag step of it starts from the piece again.
    /// </summary>
    private void LateUpdate()
    {
        if (ActiveObject == null)
            return;
        Vector3 uiPos = _uiCamera.ScreenToWorldPoint(_gameCamera.WorldToScreenPoint(ActiveObject.transform.position));
        transform.position = new Vector3(uiPos.x, uiPos.y, transform.position.z);
        ControlMove.transform.localPosition = _moveHomePosition;
    }
}
