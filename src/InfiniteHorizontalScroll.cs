/*
 * Adapts InfiniteScroll to the horizontal axis by reading widths and x coordinates. Values are
 * negated, so a positive distance means a move toward negative x, and OneOrMinusOne reports -1.
 */
using UnityEngine;
using UnityEngine.UI;

public class InfiniteHorizontalScroll : InfiniteScroll
{
    protected override float GetSize(RectTransform item)
    {
        // Size is the LayoutElement min width plus the group spacing, e.g. 100 + 10 = 110.
        return item.GetComponent<LayoutElement>().minWidth + content.GetComponent<HorizontalLayoutGroup>().spacing;
    }

    protected override float GetDimension(Vector2 vector)
    {
        return vector.x;
    }

    protected override Vector2 GetVector(float value)
    {
        return new Vector2(-value, 0);
    }

    protected override float GetPos(RectTransform item)
    {
        return -item.localPosition.x - content.localPosition.x;
    }

    protected override int OneOrMinusOne()
    {
        return -1;
    }
}
