/*
 * An NGUI drag-drop item that looks up both cameras by name in Start and spawns ToolboxItemPerfab
 * as its child. Dragging keeps the base behaviour.
 */
using UnityEngine;

public class DraggableElement : UIDragDropItem
{

	public GameObject ToolboxItemPerfab;
	public GameObject GamneElementPerfab;
	public GameObject ScrollViewGrid;

	private Camera _gameCamera ;
	private Camera _uiCamera ;

	protected override void Start ()
	{
		base.Start ();
		_gameCamera = GameObject.Find ("GameCamera").GetComponent <Camera > ();
		_uiCamera	= GameObject.Find ("UICamera").GetComponent <Camera > ();

		// AddChild parents the instance under this object. The prefab's local scale is then
		// applied again so the copy matches it.
		GameObject drag = NGUITools.AddChild ( gameObject , ToolboxItemPerfab );
		drag.transform.localScale = ToolboxItemPerfab.transform.localScale;
	}

	protected override void OnDragDropMove (  Vector3 delta )
	{
		base.OnDragDropMove (delta);
	}

	void Update()
	{

	}

}
