/*
 * After the grid repositions, sizes the top background from cell size, per-line count and child
 * count, and places both backgrounds relative to it.
 */
using UnityEngine;

public class UIGridEx : UIGrid
{
	public UISprite BgSpriteTop;

	public UISprite BgSpriteBottom;

	public override void Reposition()
	{
		base.Reposition();
		if (BgSpriteTop != null && BgSpriteBottom != null)
		{
			// E.g. cellWidth 200, cellHeight 200, maxPerLine 5 and 20 children give width 400 and
			// height 200.
			BgSpriteTop.width = (int)(cellWidth * maxPerLine) - 600;
			BgSpriteTop.height = (int)(cellHeight * transform.childCount / maxPerLine) - 600;
			BgSpriteTop.transform.localPosition = new Vector3(BgSpriteTop.width / 2 + 50, -BgSpriteTop.height / 2 - 180);
			BgSpriteBottom.transform.localPosition = new Vector3(BgSpriteTop.transform.localPosition.x - 50f, -BgSpriteTop.height - 200);
		}
	}
}
