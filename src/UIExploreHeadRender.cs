/*
 * Shows one side of a battle report as a hero head: the public type field picks the attacker's or
 * defender's hero id and name from the report, and the hero's quality picks the frame sprites and
 * the name colour.
 */
using UnityEngine;

public class UIExploreHeadRender : UIItemRenderer
{
    public Type type;

    private UISprite mIcon;
    private UISprite mBorder;
    private UISprite mColor;
    private UILabel mName;

    protected override void Start()
    {
        mIcon = UnityHelper.GetSprite(transform, "Icon");
        mBorder = UnityHelper.GetSprite(transform, "Border");
        mColor = UnityHelper.GetSprite(transform, "Color");
        mName = UnityHelper.GetLabel(transform, "Name");

        base.Start();
    }

    protected override void CommitData()
    {
        ExploreReportValue item = mData as ExploreReportValue;
        if (item != null)
        {
            XmlHero xml = null;

            if(type == Type.Attacker)
            {
                xml = XmlModel.Get<XmlHero>(item.ak_hero_id);
                mName.text = item.ak_name;
            }
            else
            {
                xml = XmlModel.Get<XmlHero>(item.df_hero_id);
                mName.text = item.df_name;
            }

            // If no hero entry is found, only the name changes; the icon, frames and colour keep
            // what they showed before.
            if(xml != null)
            {
                mIcon.spriteName = xml.head_icon;
                // Quality is appended to fixed sprite prefixes, so quality 3 gives "hero_frame_3"
                // and "frame_color_3".
                mBorder.spriteName = "hero_frame_" + xml.quality;
                mColor.spriteName = "frame_color_" + xml.quality;
                mName.color = ColorConfig.GetColor(xml.quality);
            }
        }
    }

    public enum Type
    {
        Attacker,
        Defender
    }
}
