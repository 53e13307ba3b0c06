/*
 * Draws a formation fragment icon from its XmlFormationFragment entry and reports clicks as
 * "Click".
 */
using UnityEngine;

/// <summary>
/// 陣法碎片圖標渲染器
/// </summary>
public class UITacticsFragIconRender : UIItemRenderer
{
	// 顏色
	UISprite mColor;

	// 圖標
	UISprite mIcon;

	// 邊框
	UISprite mBorder;

	protected override void Start ()
	{
		mColor = UnityHelper.GetSprite (transform, "Color");
		mIcon = UnityHelper.GetSprite (transform, "Icon");
		mBorder = UnityHelper.GetSprite (transform, "Border");

		base.Start ();
	}

	/// <summary>
	/// 提交數據
	/// </summary>
	protected override void CommitData ()
	{
		TacticsFragmentValue tfv = mData as TacticsFragmentValue;

		if (tfv != null) {
			var formationFragment = XmlModel.Get<XmlFormationFragment> (tfv.item_id);
			// An unknown item_id leaves the sprites unchanged.
			if (formationFragment == null) {
				return;
			}
			// Quality picks matching frame and border sprites; quality 3 gives "frame_color_3" and
			// "item_frame_3".
			mColor.spriteName = "frame_color_" + formationFragment.quality;
			mIcon.spriteName = formationFragment.fargment_pic;
			mBorder.spriteName = "item_frame_" + formationFragment.quality;
		}
	}

	/// <summary>
	/// NGUI sends OnClick to the object; the item's data goes to the list's handler.
	/// </summary>
	void OnClick ()
	{
		if (eventHandler != null) {
			eventHandler ("Click", mData);
		}
	}
}
