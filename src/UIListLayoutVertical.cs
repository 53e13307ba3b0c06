/*
 * Recycles a fixed pool of child transforms down a vertical list whose rows run along negative y.
 * ResetPosition stacks the pool from y=0 and binds child i to item i. UpdateContent moves a child
 * more than half the pool's height from the panel centre to the opposite end and rebinds it to the
 * item at its new row. CalculateBounds makes the scroll bounds as tall as the whole list.
 */
using UnityEngine;

public class UIListLayoutVertical : UIListLayout
{
    public int cellHeight;

    protected override void UpdateContent()
    {
        float halfHeight = cellHeight * mChildren.size * 0.5f;

        Vector3[] corners = mPanel.worldCorners;
        for ( int i = 0; i < 4; ++i )
        {
            Vector3 v = corners[i];
            v = transform.InverseTransformPoint( v );
            corners[i] = v;
        }

        Vector3 center = Vector3.Lerp( corners[0], corners[2], 0.5f );

        for ( int i = 0; i < mChildren.size; ++i )
        {
            Transform t = mChildren[i];

            float dify = t.localPosition.y - center.y;
            float nexty = 0;

            if ( dify < -halfHeight )
            {
                nexty = t.localPosition.y + halfHeight * 2;
                // Moving up stops at the top row at y=0; moving down, the later check keeps the
                // new row above -Count*cellHeight, inside the data.
                if ( nexty <= 0 )
                {
                    t.localPosition += new Vector3(0, halfHeight*2, 0 );
                    dify = t.localPosition.y - center.y;

                    // The row index is the size of y over cellHeight: y=-500 with cellHeight 100
                    // gives item 5.
                    UpdateItem( t, Mathf.Abs( (int)nexty / cellHeight ), true );
                }
            }
            else if ( dify > halfHeight )
            {
                nexty = t.localPosition.y - halfHeight * 2;
                if ( nexty > -mDataProvider.Count * cellHeight )
                {
                    t.localPosition -= new Vector3(0, halfHeight*2, 0 );
                    dify = t.localPosition.y - center.y;

                    UpdateItem( t, Mathf.Abs( (int)nexty / cellHeight ), true );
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
            t.localPosition = new Vector3(0, -i * cellHeight, 0);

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

        bsize.x = mPanel.baseClipRegion.z;
        bsize.y = cellHeight * mDataProvider.Count;
        // Rows extend down from the origin, so the centre sits half the list height below it.
        bcenter.y = -(bsize.y / 2);

        ( mScroll as UIListScrollView ).CustomBounds = new Bounds( bcenter, bsize );
    }
}
