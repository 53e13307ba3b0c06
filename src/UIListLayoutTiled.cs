/*
 * Recycles a fixed pool of child transforms laid out in a grid of columnLimit columns, with rows
 * running down along negative y. ResetPosition fills the pool row by row and binds child i to item
 * i. UpdateContent moves a child more than half the pool's height from the panel centre to the
 * opposite end and rebinds it to the item at its new row and column. CalculateBounds sizes the
 * scroll view for all rows. columnLimit must be positive, as it is a divisor.
 */
using UnityEngine;

public class UIListLayoutTiled : UIListLayout
{
    public int cellWidth;
    public int cellHeight;
    public int columnLimit;

    protected override void UpdateContent()
    {
        // Half the height of the pool's rows: 8 children in 2 columns at cellHeight 100 span 400,
        // giving 200.
        float halfHeight = cellHeight * mChildren.size * 0.5f / columnLimit;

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
                if ( nexty <= 0 )
                {
                    t.localPosition += new Vector3(0, halfHeight*2, 0 );
                    dify = t.localPosition.y - center.y;

                    int tx = (int)t.localPosition.x / cellWidth;
                    int ty = Mathf.Abs((int)nexty / cellHeight);

                    UpdateItem( t, ty * columnLimit + tx, true );
                }
            }
            else if ( dify > halfHeight )
            {
                // Example: a child at y=0, x=100 (cellWidth 100) with centre y -250 has dify 250;
                // nexty -400 gives row 4, column 1, index 9, moved only if the data has more than
                // 9 items.
                nexty = t.localPosition.y - halfHeight * 2;

                int tx = (int)t.localPosition.x / cellWidth;
                int ty = Mathf.Abs((int)nexty / cellHeight);
                int index = ty * columnLimit + tx;
                if ( index < mDataProvider.Count)
                {
                    t.localPosition -= new Vector3(0, halfHeight * 2, 0);
                    dify = t.localPosition.y - center.y;

                    UpdateItem( t, ty * columnLimit + tx, true );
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
            int tx = i % columnLimit;
            int ty = i / columnLimit;

            t.localPosition = new Vector3( tx * cellWidth, -ty * cellHeight, 0);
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

        // A partial last row counts as a whole row: 7 items in 2 columns give 4 rows.
        float row = Mathf.Ceil((float)mDataProvider.Count / ( float )columnLimit );

        bsize.x = mPanel.baseClipRegion.z;
        bsize.y = cellHeight * row;
        bcenter.x = bsize.x / 2;
        bcenter.y = -(bsize.y / 2);

        ( mScroll as UIListScrollView ).CustomBounds = new Bounds( bcenter, bsize );
    }
}
