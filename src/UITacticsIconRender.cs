/*
 * Draws a formation icon from the XmlFormation entry for a TacticsValue. It optionally shows the
 * name colored by quality, and it reports clicks as "Click".
 */
using UnityEngine;

/// <summary>
/// 陣法圖標渲染器
/// </summary>
public class UITacticsIconRender : UIItemRenderer
{
	// 顏色
	UISprite mColor;

	// 圖標
	UISprite mIcon;

	// 邊框
	UISprite mBorder;

	// 陣法名稱
	UILabel mName;

	protected override void Start ()
	{
		mColor = UnityHelper.GetSprite (transform, "Color");
		mIcon = UnityHelper.GetSprite (transform, "Icon");
		mBorder = UnityHelper.GetSprite (transform, "Border");
		// The Name child is optional, so the same renderer works with or without a name label.
		if (transform.Find("Name") != null) {
			mName = UnityHelper.GetLabel (transform, "Name");
		}
		base.Start ();
	}

	/// <summary>
	/// 提交數據
	/// </summary>
	protected override void CommitData ()
	{
		TacticsValue tv = mData as TacticsValue;

		if (tv != null) {
			var formation = XmlModel.Get<XmlFormation> (tv.fid);
			if (formation == null) {
				return;
			}
			mColor.spriteName = "frame_color_" + formation.quality;
			mIcon.spriteName = formation.head_icon;
			mBorder.spriteName = "item_frame_" + formation.quality;

			// Without a name label, only the sprites are set.
			if (mName == null) {
				return;
			}
			mName.text = formation.name;
			mName.color = ColorConfig.GetColor (formation.quality);
		}
	}

	void OnClick ()
	{
		if (eventHandler != null) {
			eventHandler ("Click", mData);
		}
	}
}
