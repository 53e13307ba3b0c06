/*
 * Recycles a fixed pool of child transforms along a horizontal strip, so the data can outnumber
 * the item views. ResetPosition lays the pool out from x=0 and binds child i to item i.
 * UpdateContent moves any child more than half the pool's width from the panel centre to the far
 * side and rebinds it. CalculateBounds makes the scroll bounds as wide as the whole list.
 */
using UnityEngine;

public class UIListLayoutHorizontal : UIListLayout
{
    public int cellWidth;

    protected override void UpdateContent()
    {
        float halfWidth = cellWidth * mChildren.size * 0.5f;

        Vector3[] corners = mPanel.worldCorners;
        for ( int i = 0; i < 4; ++i )
        {
            Vector3 v = corners[i];
            v = transform.InverseTransformPoint( v );
            corners[i] = v;
        }

        // Corners were converted to this transform's local space, so the centre compares directly
        // with child localPosition.
        Vector3 center = Vector3.Lerp( corners[0], corners[2], 0.5f );

        for ( int i = 0; i < mChildren.size; ++i )
        {
            Transform t = mChildren[i];

            float difx = t.localPosition.x - center.x;
            float nextx = 0;

            // Example: cellWidth 100 and 5 children give halfWidth 250; a child at x=0 with centre
            // 300 has difx -300, jumps to x=500 and binds item 5 only if the data holds more than
            // 5 items.
            if ( difx < -halfWidth )
            {
                nextx = t.localPosition.x + halfWidth * 2;
                if ( nextx < mDataProvider.Count * cellWidth )
                {
                    t.localPosition += new Vector3(halfWidth*2, 0, 0 );
                    difx = t.localPosition.x - center.x;

                    UpdateItem( t, (int)nextx / cellWidth, true );
                }
            }
            else if ( difx > halfWidth )
            {
                nextx = t.localPosition.x - halfWidth * 2;
                if ( nextx >= 0 )
                {
                    t.localPosition -= new Vector3(halfWidth*2, 0, 0 );
                    difx = t.localPosition.x - center.x;

                    UpdateItem( t, (int)nextx / cellWidth, true );
                }
            }
        }
    }

    protected override void ResetPosition()
    {
        mRenderMap.Clear();

        for ( int i = 0; i < mChildren.size; ++i )
        {
            Transform t = mChildren[i];
            t.localPosition = new Vector3( i * cellWidth, 0, 0 );

            UpdateItem( t, i );
        }

        mScroll.ResetPosition();
    }

    protected override void CalculateBounds()
    {
        if ( mDataProvider == null || !( mScroll is UIListScrollView ))
        {
            return;
        }

        Vector3 bsize = new Vector3();
        Vector3 bcenter = new Vector3();

        bsize.x = cellWidth * mDataProvider.Count;
        bsize.y = mPanel.baseClipRegion.w;
        bcenter.x = bsize.x / 2;

        ( mScroll as UIListScrollView ).CustomBounds = new Bounds( bcenter, bsize );
    }
}
