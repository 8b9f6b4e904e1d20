using UnityEngine;

/// <summary>
/// A toolbox cell with a label of how many of its piece are left to place. In play mode it holds
/// one ToolBoxItem per copy the level allows and shows only as many as are left; in the editor it
/// holds one sample that always stays.
/// </summary>
public class ToolBoxItemContainer : MonoBehaviour
{
    public ToolboxItem ToolBoxItem;

    [SerializeField]
    private UILabel _countLabel;

    private int _count;

    /// <summary>
    /// FillToolbox hands the ToolboxItem over in the editor only; in play mode it is made from the
    /// copies. A cell without copies is hidden, so GameManager.UpdateToolBox passes it by.
    /// </summary>
    private void Start()
    {
        if (ToolBoxItem == null || ToolBoxItem.ItemPerfab == null)
        {
            ToolBoxItem[] items = GetComponentsInChildren<ToolBoxItem>(true);
            if (items.Length == 0)
            {
                gameObject.SetActive(false);
                return;
            }
            ToolBoxItem = new ToolboxItem { ItemPerfab = items[0].gameObject, Count = items.Length };
        }
        _count = ToolBoxItem.Count;
        Refresh();
    }

    public void IncreaseCount()
    {
        _count++;
        Refresh();
    }

    public void DecreaseCount()
    {
        _count--;
        Refresh();
    }

    private void Refresh()
    {
        _countLabel.text = _count.ToString();
        ToolBoxItem[] items = GetComponentsInChildren<ToolBoxItem>(true);
        for (int i = 0; i < items.Length; i++)
            items[i].gameObject.SetActive(GameManager.IsEditorMode || i < _count);
    }
}
