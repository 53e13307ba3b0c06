/*
 * Renders a fragment usable as material, showing its icon, the formation experience it gives, how
 * many are owned and whether it is selected. Static data comes from XmlFormationFragment by
 * item_id; clicks report "Click".
 */
using UnityEngine;

/// <summary>
/// 陣法碎片材料渲染器
/// </summary>
public class UITacticsMaterialRender : UIItemRenderer
{
	// 顏色
	UISprite mColor;

	// 圖標
	UISprite mIcon;

	// 邊框
	UISprite mBorder;

	// 經驗
	UILabel mExp;

	// 數量
	UILabel mNumber;

	// 選中
	GameObject mSelected;

	protected override void Start ()
	{
		mColor = UnityHelper.GetSprite (transform, "Color");
		mIcon = UnityHelper.GetSprite (transform, "Icon");
		mBorder = UnityHelper.GetSprite (transform, "Border");
		mExp = UnityHelper.GetLabel (transform, "Label");
		mNumber = UnityHelper.GetLabel (transform, "Number");
		mSelected = UnityHelper.GetObject (transform, "Selected");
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
			// An unknown item_id leaves the previous display unchanged.
			if (formationFragment == null) {
				return;
			}
			mColor.spriteName = "frame_color_" + formationFragment.quality;
			mIcon.spriteName = formationFragment.fargment_pic;
			mBorder.spriteName = "item_frame_" + formationFragment.quality;
			mExp.text = "經驗[00ff00]" + formationFragment.formation_exp;
			mNumber.text = tfv.num.ToString();
			// The selection overlay follows the data's selected flag, so toggling it in the data
			// needs CommitData to run again before it shows.
			mSelected.SetActive (tfv.selected);
		}
	}

	void OnClick ()
	{
		if (eventHandler != null) {
			eventHandler ("Click", mData);
		}
	}
}
