/*
 * Hero portrait cell for the shop. Assigning an XmlHero through Data calls InvalidNow, and
 * CommitData then sets the frame, colour and icon sprites, the quality number and the name
 * coloured by quality. OnClick opens the hero popup for the assigned hero.
 */
using UnityEngine;

public class UIShopHeroItemRender : UIAutoCommitBehaviour
{
	private UISprite mBorder;
	private UISprite mColor;
	private UISprite mIcon;
	private UILabel mQuality;
	private UILabel mName;

	private XmlHero mData;

	protected override void Start ()
	{
		mBorder = UnityHelper.GetSprite (transform, "Border");
		mColor = UnityHelper.GetSprite (transform, "Color");
		mIcon = UnityHelper.GetSprite (transform, "Icon");
		mQuality = UnityHelper.GetLabel (transform, "Quality");
		mName = UnityHelper.GetLabel (transform, "Name");
		
		base.Start ();
	}

	protected override void CommitData ()
	{
		if (mData != null) {
			mBorder.spriteName = "hero_frame_" + mData.quality;
			mColor.spriteName = "frame_color_" + mData.quality;
            //三国版显示特殊图标
            if (!Config.IsShowVip && Config.TextureType > 0){
                mIcon.spriteName = mData.head_icon+"_"+Config.TextureType;
            }else{
                mIcon.spriteName =  mData.head_icon;
            }
			mQuality.text = mData.quality.ToString ();
			mName.text = mData.name;
			mName.color = ColorConfig.GetColor (mData.quality);
		}
	}

	/// <summary>
	/// No delegate is registered for this method in this class; NGUI delivers OnClick as a message
	/// to the clicked object.
	/// </summary>
	private void OnClick ()
	{
		if (mData != null) {
			HeroPopup.Show (mData, "Back", null, HeroPopup.Type.Owner, null, null);
		}
	}

	public XmlHero Data {
		set {
			mData = value;
			InvalidNow ();
		}
	}
}
