using UnityEngine;

/// <summary>
/// Scroll view of a recycling list. Its rows are reused, so measuring them would not give the
/// content size: the list sets CustomBounds from its item count, and the screen sets BoundsMax,
/// the far corner the content is allowed to reach.
/// </summary>
public class UIListScrollView : UIScrollView
{
    public Bounds CustomBounds;

    public Vector3 BoundsMax;
}
