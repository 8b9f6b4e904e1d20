// Stand-in for NGUI's UIGrid: Reposition lays the active children out in rows of cells.
using System.Collections.Generic;
using UnityEngine;

public class UIGrid : MonoBehaviour
{
    public float cellWidth = 200f;
    public float cellHeight = 200f;
    public int maxPerLine;

    /// <summary>
    /// Child i (counting active children in transform order) goes to x = (i % maxPerLine) * cellWidth,
    /// y = -(i / maxPerLine) * cellHeight, keeping its z; maxPerLine 0 puts them all in one row.
    /// </summary>
    public virtual void Reposition()
    {
        var children = new List<Transform>();
        foreach (Transform child in transform)
        {
            if (child.gameObject.activeSelf)
            {
                children.Add(child);
            }
        }
        for (int i = 0; i < children.Count; i++)
        {
            int x = maxPerLine > 0 ? i % maxPerLine : i;
            int y = maxPerLine > 0 ? i / maxPerLine : 0;
            children[i].localPosition = new Vector3(x * cellWidth, -y * cellHeight, children[i].localPosition.z);
        }
    }
}
