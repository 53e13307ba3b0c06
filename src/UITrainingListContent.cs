using UnityEngine;

/// <summary>
/// List content whose scroll bounds are sized from the item count alone. UpdateContent is
/// overridden to do nothing.
/// </summary>
public class UITrainingListContent : UIListContent
{
	public override void UpdateContent ()
	{
	}

	protected override void CalculateBounds ()
	{
		if (mDataProvider == null) {
			return;
		}

		Vector3 size = new Vector3 (0, 0, 0);
		Vector3 offset = new Vector3 (0, 0, 0);

		if (mHorizontal) {
			size.x = itemSize * mDataProvider.Count;
			size.y = mPanel.baseClipRegion.w;
			offset.x = size.x / 2;
		} else {
			size.x = mPanel.baseClipRegion.z;
			// For example, itemSize 200 and 9 items give a height of 1880 and an offset of -940,
			// so the bounds extend downward.
			size.y = itemSize * mDataProvider.Count + 80f;
			offset.y = -size.y / 2;
		}

		// The bounds are applied only when the scroll view is a UIListScrollView.
		if (mScroll is UIListScrollView) {
			((UIListScrollView)mScroll).CustomBounds = new Bounds (offset, size);
		}
	}
}
