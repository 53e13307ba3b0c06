/*
 * Draws one growth project reward row from a GrowthProjectItemValue. The claim button is enabled
 * only for status 1 and reads as already claimed for status 2. The icon, frames and currency name
 * come from the fixed resource entry 99902, while the amount and level come from the row. A click
 * sends click_get with the row data to the row's event handler.
 */
using UnityEngine;

public class UIGrowthProjectRewardItemRenderer : UIItemRenderer
{
	private GameObject mItem;
	private UILabel mLabelGrowthName;
	private UILabel mLabelGrowthDesc;
	private UILabel mLabelItemNumber;
	private UILabel mLabelButtonGet;
	private UISprite mSpriteItemBorder;
	private UISprite mSpriteItemIcon;
	private UISprite mSpriteItemIconBg;
	private UIButton mButtonGet;
	private GameObject atlas;
	private GameObject atlasBg;
	
	protected override void Start()
	{
		mItem = UnityHelper.GetObject(transform, "Reward");
		mLabelGrowthName = UnityHelper.Get<UILabel>(transform, "Title/Label");
		mLabelGrowthDesc = UnityHelper.Get<UILabel>(transform, "Description");
		mSpriteItemBorder = UnityHelper.Get<UISprite>(mItem, "Border");
		mSpriteItemIcon = UnityHelper.Get<UISprite>(mItem, "Border/Icon");
		mSpriteItemIconBg = UnityHelper.Get<UISprite>(mItem, "Border/IconBg");
		mLabelItemNumber = UnityHelper.Get<UILabel>(mItem, "Number");
		mButtonGet = UnityHelper.Get<UIButton>(transform, "GetReward");
		mLabelButtonGet = UnityHelper.GetLabel(mButtonGet, "Label");
		
		EventDelegate.Add(mButtonGet.onClick, OnClickGet);
		
		base.Start();
	}
	
	private void OnClickGet()
	{
		AudioManager.PlayButtonSound();
		eventHandler("click_get", mData);
	}
	
	protected override void CommitData()
	{
		GrowthProjectItemValue value = (GrowthProjectItemValue)mData;
		if (value != null)
		{			
			// Status 0 gives a disabled button labelled claim, 1 an enabled one, and 2 a disabled
			// one labelled claimed.
			mButtonGet.isEnabled = value.status == 1;
			if (value.status == 2)
			{
				mLabelButtonGet.text = "已領取";
			}
			else
			{
				mLabelButtonGet.text = "領取";
			}
			
			// 写死的静态数据
			XmlResourceBaseCell resource = XmlModel.Get<XmlResourceBaseCell>(99902);
			// Both atlases are loaded again on every commit.
			atlas = AssetManager.LoadAtCommon("DirectIcon");
			atlasBg = AssetManager.LoadAtCommon("Controls");
			
			mSpriteItemIcon.atlas = atlas.GetComponent<UIAtlas>();
			mSpriteItemBorder.atlas = atlasBg.GetComponent<UIAtlas>();
			mSpriteItemIconBg.atlas = atlasBg.GetComponent<UIAtlas>();
			
			mSpriteItemIcon.spriteName = resource.head_icon;
			// The resource's quality picks both frame sprites; quality 3 gives item_frame_3 and
			// frame_color_3.
			mSpriteItemBorder.spriteName = "item_frame_" + resource.quality;
			mSpriteItemIconBg.spriteName = "frame_color_" + resource.quality;
			mLabelItemNumber.text = value.gold.ToString();
			
			mLabelGrowthName.text = "[990066]" + value.level + "級成長計劃[-]";
			// A row with level 10 and gold 100 reads "reach level 10 to claim 100", followed by
			// the resource's name.
			mLabelGrowthDesc.text = "[993300]達到" + value.level + "級即可領取" + value.gold + resource.name + "[-]";
		}
	}
	
}
