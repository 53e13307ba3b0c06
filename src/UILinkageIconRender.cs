/*
 * Draws a linkage skill icon, choosing the frame and colour sprites by the config's quality and
 * the icon sprite from the config.
 */
using UnityEngine;

public class UILinkageIconRender :  UIScriptBehaviour
{
    private UISprite mBorder;

    private UISprite mColor;

    private UISprite mIcon;

    protected override void Start()
    {
        this.mBorder = UnityHelper.GetSprite(this.transform,"Border");
        this.mColor = UnityHelper.GetSprite(this.transform, "Color");
        this.mIcon = UnityHelper.GetSprite(this.transform,"Icon");

        base.Start();
    }

    protected override void CommitData()
    {
        // Non-linkage data leaves the sprites as they are.
        LinkageValue data = this.mData as LinkageValue;
        if ( data != null)
        {
            XmlLinkage xml =  XmlModel.Get<XmlLinkage>(data.id);
            this.mBorder.spriteName = "item_frame_" + xml.quality;
            this.mColor.spriteName = "frame_color_" + xml.quality;
            this.mIcon.spriteName = xml.icon;
        }
    }
}
