/*
 * Head icon for an expedition hero: CommitData looks up the hero by hero_id and sets the frame,
 * colour and icon sprites from its quality and head_icon.
 */
using UnityEngine;

public class UIExpeditionHead : UIScriptBehaviour
{
    private UISprite mBorder;
    private UISprite mColor;
    private UISprite mIcon;

    protected override void Start()
    {
        mBorder = UnityHelper.GetSprite(transform, "Border");
        mColor = UnityHelper.GetSprite(transform, "Color");
        mIcon = UnityHelper.GetSprite(transform, "Icon");
        base.Start();
    }

    protected override void CommitData()
    {
        ExpeditionHeroValue value = mData as ExpeditionHeroValue;
        // A null or non-hero mData leaves the sprites unchanged. An unknown hero id falls back to
        // quality 1 frames and the sprite name "null".
        if (value != null)
        {
            XmlHero hero = XmlModel.Get<XmlHero>(value.hero_id);
            if (hero != null)
            {
                mBorder.spriteName = "hero_frame_" + hero.quality;
                mColor.spriteName = "frame_color_" + hero.quality;
                mIcon.spriteName = hero.head_icon;
            }
            else
            {
                mBorder.spriteName = "hero_frame_" + 1;
                mColor.spriteName = "frame_color_" + 1;
                mIcon.spriteName = "null";
            }
        }
    }
}
