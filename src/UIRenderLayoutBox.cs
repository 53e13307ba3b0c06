/*
 * Lays children out in a line by each item's actual rendered size instead of a fixed cell size.
 * The first child goes at padding on the chosen axis. Each later child goes after the previous
 * one's position plus its ActualHeight or ActualWidth times its local scale, plus the gap, so each
 * step reads the position set just before it. Then it clears the relayout flags, asks a parent
 * UIAutoSize to resize and calls onFinished.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIRenderLayoutBox : UILayoutBox
{
    public override void Layout() 
    {
		mChildren.Clear();
				
		List<Transform> items = children;

        if ( style == UILayoutBox.Direction.Vertical )
        {
            for ( int i = 0,len = items.Count; i < len; ++i )
            {
                Vector3 pos = items[i].localPosition;

                if ( i > 0 )
                {
                    Transform lastTransform = items[i - 1];
                    UIActualSizeItemRenderer lastItem = lastTransform.GetComponent<UIActualSizeItemRenderer>();
                    if ( lastItem != null )
                    {
                        Vector3 lastPos = lastTransform.localPosition;
                        // Vertical stacking goes downward: padding 10, gap 5 and a first item 40
                        // tall at scale 1 put the second at y = 10 - 40 - 5 = -35.
                        pos.y = lastPos.y - lastItem.ActualHeight * lastTransform.localScale.y - gap;
                        items[i].localPosition = pos;
                    }
                }
                else
                {
                    pos.y = padding;
                    items[i].localPosition = pos;
                }
            }
        }
        else
        {
            for ( int i = 0,len = items.Count; i < len; ++i )
            {
                Vector3 pos = items[i].localPosition;

                if ( i > 0 )
                {
                    Transform lastTransform = items[i - 1];
                    UIActualSizeItemRenderer lastItem = lastTransform.GetComponent<UIActualSizeItemRenderer>();
                    if ( lastItem != null )
                    {
                        Vector3 lastPos = lastTransform.localPosition;
                        pos.x = lastPos.x + lastItem.ActualWidth * lastTransform.localScale.x + gap;
                        items[i].localPosition = pos;
                    }
                }
                else
                {
                    pos.x = padding;
                    items[i].localPosition = pos;
                }
            }
        }
						
		mRelayout = false;
        mCalculatedBounds = false;

        if ( autoSize )
        {
            UIAutoSize aAuto = NGUITools.FindInParents<UIAutoSize>( gameObject );

            // With no UIAutoSize among the parents, autoSize is switched off for later calls and
            // the method returns before onFinished runs.
            if ( aAuto == null )
            {
                autoSize = false;
                return;
            }

            aAuto.resizeNow = true;
        }

        if ( onFinished != null )
        {
            onFinished();
        }
    }
}
