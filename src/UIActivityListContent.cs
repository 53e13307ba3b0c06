using UnityEngine;
/// <summary>
/// List content whose UpdateContent does nothing and whose only job is to set scroll bounds from
/// the item count.
/// </summary>
public class UIActivityListContent : UIListContent
{
    public override void UpdateContent()
    {
    }


    protected override void CalculateBounds()
    {
        if (mDataProvider == null)
        {
            return;
        }

        Vector3 size = new Vector3(0, 0, 0);
        Vector3 center = new Vector3(0, 0, 0);

        if (mHorizontal)
        {
            // Bounds span item count times itemSize along the scroll axis, plus 80 units when
            // vertical. For example, 5 items of 200 give a box 1080 high centered at y -540.
            size.x = itemSize * mDataProvider.Count;
            size.y = mPanel.baseClipRegion.w;
            center.x = size.x / 2;
        }
        else
        {
            size.x = mPanel.baseClipRegion.z;
            size.y = itemSize * mDataProvider.Count + 80;
            center.y = -size.y / 2;
        }
        // The bounds are applied only when the scroll view is a UIListScrollView.
        if (mScroll is UIListScrollView)
        {
            (mScroll as UIListScrollView).CustomBounds = new Bounds(center, size);
        }

    }
}
