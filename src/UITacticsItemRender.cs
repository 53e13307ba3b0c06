/*
 * Renders one formation row in the selection list: icon sprites chosen by quality, plus name,
 * level, quality and description text. It reads static data from XmlFormation by the
 * TacticsValue's fid, and its Insert button reports "AddAbsorption" with the row's data.
 */
using UnityEngine;

public class UITacticsItemRender : UIItemRenderer
{
	// 陣法顏色
	UISprite mItemColor;

	// 陣法圖標
	UISprite mItemIcon;

	// 陣法邊框
	UISprite mItemBorder;

	// 陣法名稱
	UILabel mName;

	// 等級
	UILabel mLevel;

	// 品質
	UILabel mQuality;

	// 描述
	UILabel mDescription;

	protected override void Start ()
	{
		mItemColor = UnityHelper.GetSprite (transform, "Item/Color");
		mItemIcon = UnityHelper.GetSprite (transform, "Item/Icon");
		mItemBorder = UnityHelper.GetSprite (transform, "Item/Border");
		mName = UnityHelper.GetLabel (transform, "Name");
		mLevel = UnityHelper.GetLabel (transform, "Level/Label");
		mQuality = UnityHelper.GetLabel (transform, "Quality/Label");
		mDescription = UnityHelper.GetLabel (transform, "Description/Label");

		UIButton insert = UnityHelper.GetButton (transform, "Insert");
		EventDelegate.Add (insert.onClick, OnClickInsert);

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
				// An unknown fid leaves every field as it was.
				return;
			}
			mItemColor.spriteName = "frame_color_" + formation.quality;
			mItemIcon.spriteName = formation.head_icon;
			mItemBorder.spriteName = "item_frame_" + formation.quality;
			mName.text = formation.name;
			mName.color = ColorConfig.GetColor (formation.quality);
			// Level comes from the user's TacticsValue; the other fields come from the static
			// formation entry.
			mLevel.text = tv.level.ToString();
			mQuality.text = formation.quality.ToString();
			mDescription.text = formation.desc;
		}

	}

	/// <summary>
	/// Only the Insert button raises this; a click on the row itself raises nothing.
	/// </summary>
	private void OnClickInsert()
	{
		if (eventHandler != null) {
			eventHandler ("AddAbsorption", mData);
		}
	}
}
