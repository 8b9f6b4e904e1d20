using UnityEngine;

/// <summary>
/// A list whose items wrap round: an item scrolled out past the start comes back after the last
/// one, and when a gap opens at the start the last item moves in front of the first. Subclasses
/// give the axis: GetPos is how far an item has scrolled past the start, GetVector turns an amount
/// into the local offset that adds that much to GetPos, GetSize is one item's step.
/// </summary>
public abstract class InfiniteScroll : MonoBehaviour
{
    public RectTransform content;

    protected abstract float GetSize(RectTransform item);

    protected abstract float GetDimension(Vector2 vector);

    protected abstract Vector2 GetVector(float value);

    protected abstract float GetPos(RectTransform item);

    protected abstract int OneOrMinusOne();

    /// <summary>
    /// Moves the content with a drag of delta along the axis, then wraps the items, at most one
    /// move per item.
    /// </summary>
    public void Scroll(Vector2 delta)
    {
        content.localPosition += (Vector3)GetVector(GetDimension(delta) * OneOrMinusOne());
        for (int i = 0; i < content.childCount; i++)
        {
            RectTransform first = null;
            RectTransform last = null;
            foreach (RectTransform item in content)
            {
                if (first == null || GetPos(item) > GetPos(first))
                    first = item;
                if (last == null || GetPos(item) < GetPos(last))
                    last = item;
            }
            if (GetPos(first) > GetSize(first))
                first.localPosition = last.localPosition - (Vector3)GetVector(GetSize(last));
            else if (GetPos(first) < 0)
                last.localPosition = first.localPosition + (Vector3)GetVector(GetSize(last));
            else
                break;
        }
    }
}
