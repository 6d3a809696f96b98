/*
 * Arranges RectTransforms in a grid filled left to right, then top to bottom, inside a parent, and
 * resizes the parent to fit. The float overload works out how many items fit in a given width and
 * then hands off to the int overload, which does the layout.
 */
using UnityEngine;

public class TransformArrange
{

	public TransformArrange()
	{

	}
	public static void arrangeVertical(RectTransform parent,RectTransform[] recttransforms,Vector2 itemSize,Vector2 itemDistance,Vector2 sideDistance,float width)
	{
		// Example: width 500, side margin 10, item 100, gap 20 gives (500 − 20 + 20) / 120 = 4.16,
		// so 4 columns.
		int columNum = Mathf.FloorToInt( (width - 2 * sideDistance.x + itemDistance.x) / (itemSize.x + itemDistance.x));
        arrangeVertical(parent, recttransforms,itemSize, itemDistance, sideDistance, columNum);
	}
    public static void arrangeVertical(RectTransform parent, RectTransform[] recttransforms, Vector2 itemSize, Vector2 itemDistance, Vector2 sideDistance, int numberPerLine)
    {
        // Example: 4 per line and 10 items give width 4·100 + 2·10 + 3·20 = 480 and ceil(10/4) = 3
        // rows.
        float width = numberPerLine * itemSize.x + 2 * sideDistance.x + (numberPerLine - 1) * itemDistance.x;
        int rowCount = Mathf.CeilToInt((float)recttransforms.Length / numberPerLine);
        float height = rowCount * itemSize.y + 2 * sideDistance.y + (rowCount - 1) * itemDistance.y;
        parent.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, width);
        parent.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, height);

        // Placement starts at the parent's top-left corner inside the margins. Each item is placed
        // with pivot (0,1), so its top-left corner sits at the current point.
        float initX = parent.rect.xMin + sideDistance.x;
        Vector2 currentInitPos = new Vector2(initX,parent.rect.yMax - sideDistance.y);

        for (int i = 0; i < recttransforms.Length; i++)
        {
            setPosition(recttransforms[i], currentInitPos, new Vector2(0, 1));
            // The step uses each item's real width and height, not itemSize, so items of other
            // sizes shift the rest of the row.
            currentInitPos.x += recttransforms[i].rect.width + itemDistance.x;
            // True after the last item of each row, e.g. indexes 3 and 7 when four fit per line.
            if (i % numberPerLine == numberPerLine - 1)
            {
                currentInitPos.x = initX;
                currentInitPos.y -= recttransforms[i].rect.height + itemDistance.y;
            }
        }
    }

    /// <summary>
    /// The item is offset by its pivot's distance from the requested pivot. Example: pivot
    /// (0.5,0.5), requested (0,1), size 100×40, scale 1 gives shift (50,−20), putting its top-left
    /// corner at the given point.
    /// </summary>
    public static void setPosition(RectTransform recttransform, Vector2 localParentPosition ,Vector2 pivot)
    {
        Vector2 gap = recttransform.pivot - pivot;
        Vector2 revRange = new Vector2(gap.x * recttransform.rect.width * recttransform.localScale.x, gap.y * recttransform.rect.height * recttransform.localScale.y);
        recttransform.localPosition = new Vector2(localParentPosition.x + revRange.x, localParentPosition.y + revRange.y);
    }
}
