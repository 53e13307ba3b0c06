using UnityEngine;

/// <summary>
/// A row whose size follows its content. Subclasses lay out their content in CommitData and then
/// call the base, which measures the row into ActualWidth/ActualHeight and asks the layout box
/// above it to stack the rows again.
/// </summary>
public class UIAdaptiveItemRenderer : UIActualSizeItemRenderer
{
    protected override void CommitData()
    {
        Bounds bounds = NGUIMath.CalculateRelativeWidgetBounds(transform);
        mActualWidth = Mathf.RoundToInt(bounds.size.x);
        mActualHeight = Mathf.RoundToInt(bounds.size.y);

        UILayoutBox box = transform.parent != null ? NGUITools.FindInParents<UILayoutBox>(transform.parent.gameObject) : null;
        if (box != null)
        {
            box.layoutNow = true;
        }
    }
}
