using UnityEngine;

/// <summary>
/// A piece in the toolbox. Dropped on a DragDropSurface while the level is not running, it puts
/// its prefab into the GameZone under the pointer; either way it goes back to its place, and its
/// container shows one fewer left.
/// </summary>
public class ToolBoxItem : UIDragDropItem
{
    public GameObject prefab;

    private Vector3 _homePosition;

    protected override void Start()
    {
        base.Start();
        _homePosition = transform.localPosition;
    }

    protected override void OnDragDropRelease(GameObject surface)
    {
        base.OnDragDropRelease(surface);
        if (surface != null && surface.GetComponent<DragDropSurface>() != null && !GameManager.IsGameStarted)
        {
            PlaceObject();
        }
        transform.localPosition = _homePosition;
    }

    /// <summary>
    /// The piece is parented and scaled the way LevelBuilder places loaded ones, so a Play/Stop
    /// snapshot rebuilds it alike. It is selected at once, so overlaps mark it forbidden.
    /// </summary>
    private void PlaceObject()
    {
        Transform gameZone = GameObject.Find("GameZone").transform;
        Vector3 point = GameObject.Find("GameCamera").GetComponent<Camera>().ScreenToWorldPoint(Input.mousePosition);
        GameObject obj = Instantiate(prefab, new Vector3(point.x, point.y, 0f), Quaternion.identity);
        obj.transform.SetParent(gameZone, true);
        obj.transform.localScale *= gameZone.localScale.x;

        BaseObject baseObj = obj.GetComponent<BaseObject>();
        baseObj.IsDraggable = true;
        baseObj.ToolBoxItem = this;
        GameManager.Instance.UpdateToolBox(baseObj, false);
        baseObj.SetFeedbackControlPosition();
    }
}
