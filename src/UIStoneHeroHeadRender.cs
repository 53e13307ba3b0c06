/*
 * Draws one hero head in a list from a HeroCheckValue. The frame and color sprites come from the
 * hero's quality, and a marker shows when the hero is selected.
 */
using UnityEngine;

public class UIStoneHeroHeadRender : UIItemRenderer
{
	private UISprite mBorder;
	private UISprite mIcon;
	private UISprite mColor;
	private UISprite mSelect;

	protected override void Start()
	{
		mBorder = UnityHelper.GetSprite(transform, "Border");
		mIcon = UnityHelper.GetSprite(transform, "Icon");
		mColor = UnityHelper.GetSprite(transform, "Color");
		mSelect = UnityHelper.GetSprite(transform, "Select");
		base.Start();
	}
	
	protected override void CommitData()
	{
		HeroCheckValue value = mData as HeroCheckValue;
		
		// With no HeroCheckValue, the sprites keep whatever they showed before.
		if( value != null )
		{
			XmlHero heroXml = XmlModel.Get<XmlHero>( value.hero.hero_id );
			// With quality 3 the frame is "hero_frame_3". When IsShowVip is off and TextureType is
			// above 0, the icon name gets a suffix, so TextureType 2 adds "_2".
			mBorder.spriteName = "hero_frame_" + heroXml.quality;
			if(!Config.IsShowVip && Config.TextureType > 0) mIcon.spriteName = heroXml.head_icon + "_" + Config.TextureType;
			else mIcon.spriteName = heroXml.head_icon;
			mColor.spriteName = "frame_color_" + heroXml.quality;
			
			mSelect.gameObject.SetActive( value.isSelected );
		}
	}
}
