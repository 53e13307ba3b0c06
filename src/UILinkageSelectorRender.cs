using UnityEngine;

/// <summary>
/// Renders one selectable linkage skill in a list, showing its icon, level, name coloured by
/// quality and the level-scaled description. The button passes the skill's data to the list's event
/// handler as "DoSetup".
/// </summary>
public class UILinkageSelectorRender : UIItemRenderer
{
    private UISprite mBorder;

    private UISprite mColor;

    private UISprite mIcon;

    private UILabel mName;

    private UILabel mLevel;

    private UILabel mDescription;

    private UIButton mButton;

    private GameObject mFlag;

    protected override void Start()
    {
        GameObject goHead = UnityHelper.GetObject(this.transform, "Head");
        this.mBorder = UnityHelper.GetSprite(goHead, "Border");
        this.mColor = UnityHelper.GetSprite(goHead, "Color");
        this.mIcon = UnityHelper.GetSprite(goHead, "Icon");
        this.mLevel = UnityHelper.GetLabel(goHead, "Level");
        this.mName = UnityHelper.GetLabel(goHead, "Name");

        this.mDescription = UnityHelper.GetLabel(this.transform, "Description/Label");

        this.mFlag = UnityHelper.GetObject(this.transform, "Flag");

        this.mButton = UnityHelper.GetButton(this.transform, "Button");
        EventDelegate.Add(this.mButton.onClick, this.OnClickButton);

        base.Start();
    }

    protected override void CommitData()
    {
        LinkageValue data = this.mData as LinkageValue;
        if (data != null)
        {
            XmlLinkage xml = XmlModel.Get<XmlLinkage>(data.id);
            this.mBorder.spriteName = "item_frame_" + xml.quality;
            this.mColor.spriteName = "frame_color_" + xml.quality;
            this.mIcon.spriteName = xml.icon;
            this.mLevel.text = "Lv." + data.lv.ToString();
            this.mName.text = xml.name;
            this.mName.color = ColorConfig.GetColor(xml.quality);
            this.mDescription.text = LinkageHelper.GetDesc(xml, data.lv);
            // The flag is shown only when the linkage's pos is above 0.
            this.mFlag.SetActive(data.pos > 0);
        }
    }

    /// <summary>
    /// Forwards the raw LinkageValue, so the handler receives the skill itself and not a slot cell.
    /// </summary>
    private void OnClickButton()
    {
        if (this.eventHandler != null)
        {
            this.eventHandler("DoSetup",  this.mData);
        }
    }
}
