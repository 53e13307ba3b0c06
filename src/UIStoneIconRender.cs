/*
 * Draws a stone icon from a StoneValue. CommitData looks up the XmlFushi row by item_id and picks
 * frame, icon and border sprites from the row's suit and minor_type and from the stone's wash_add
 * count and level. It then lights one star sprite per star and fills the optional name label.
 * Other stone rows embed this icon by setting its Data.
 */
using UnityEngine;

public class UIStoneIconRender : UIItemRenderer 
{
	
	private UISprite mColor;
	private UISprite mIcon;
	private UISprite mBorder;
	
	private UILabel mName;
	
	private UIGrid mGrid;
	
	protected override void Start()
	{
		mColor = UnityHelper.GetSprite(transform, "Color");
		mIcon = UnityHelper.GetSprite(transform, "Icon");
		mBorder = UnityHelper.GetSprite(transform, "Border");
		// Name is optional in the prefab; when it is absent, mName stays null and CommitData stops
		// after the stars.
		if(transform.Find("Name") != null)
		{
			mName = UnityHelper.GetLabel(transform, "Name");
		}
		mGrid = UnityHelper.Get<UIGrid>(transform, "Quality");
   		 
   		base.Start();
	}
	
	protected override void CommitData()
	{
		StoneValue vo = mData as StoneValue;
		if(vo != null)
		{
			XmlFushi typeVo = XmlModel.Get<XmlFushi>(vo.item_id);
			if(typeVo == null) return;
			// The icon family comes from the tens digit of suit, e.g. suit 23 → 2.
			int colorNum = Mathf.FloorToInt(typeVo.suit / 10.0f);
			// The tier is the wash_add count capped at 5. Level 30 or more overrides it with tier
			// 6 for frame and border and row 5 for the icon. E.g. minor_type 3, two entries, level
			// 10 → frame_color_2 and fushi_2_9 (3 + 1 × 6); at level 30 the icon is fushi_2_33.
			int iconColorNum = vo.wash_add.Length >= 5 ? 5 : vo.wash_add.Length;
			mColor.spriteName = "frame_color_" + (vo.level >= 30 ? 6 : iconColorNum);
			mIcon.spriteName = string.Format("fushi_{0}_{1}",colorNum,typeVo.minor_type + ((vo.level >= 30 ? 5 : iconColorNum - 1) * 6));
			mBorder.spriteName = "item_frame_" + (vo.level >= 30 ? 6 : iconColorNum);
			
			// All six star slots are hidden first so stars from an earlier Data set do not stay
			// lit; Reposition then closes the gaps.
			for(int i = 1; i <= 6; i++)
			{
				UnityHelper.GetObject(mGrid, "Sprite" + i).SetActive(false);
			}
			for(int i = 1; i <= typeVo.star; i++)
			{
				UnityHelper.GetObject(mGrid, "Sprite" + i).SetActive(true);
			}
			mGrid.Reposition();
			
			if(mName == null) return;
			mName.text = typeVo.name;
			mName.color = ColorConfig.GetColor(typeVo.star);
		}
	}
	
	private void OnClick()
	{
        if (eventHandler != null)
		{
			eventHandler("Click", mData);
		}
	}
}
