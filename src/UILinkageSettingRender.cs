using UnityEngine;

/// <summary>
/// Renders one skill slot cell. A locked or empty slot shows a plain placeholder with disabled
/// actions and the unlock level. A filled slot shows the skill's quality frame, coloured title,
/// level and description. Clicks are raised through onTrigger: the head and the Replace button both
/// send "ClickReplace" with the whole cell, while Strengthen sends only the slotted skill.
/// </summary>
public class UILinkageSettingRender : UIItemRenderer
{
    private GameObject mHead;
    private GameObject mLock;

    private UILabel mLockLevel;
    private UILabel mTitle;
    private UISprite mBorder;
    private UISprite mColor;
    private UISprite mIcon;
    private UISprite mAdd;
    private UILabel mLevel;
    private UILabel mTips;
    private UILabel mDescription;
    private UIButton mReplace;
    private UIButton mStrengthen;

    protected override void Start()
    {
        this.mHead = UnityHelper.GetObject(this.transform, "Head");
        this.mLock = UnityHelper.GetObject(this.transform, "Lock");
        this.mLockLevel = UnityHelper.GetLabel(mLock, "Label");

        this.mTitle = UnityHelper.GetLabel(this.transform, "Title/Label");
        this.mBorder = UnityHelper.GetSprite(this.mHead, "Border");
        this.mColor = UnityHelper.GetSprite(this.mHead, "Color");
        this.mIcon = UnityHelper.GetSprite(this.mHead, "Icon");
        this.mAdd = UnityHelper.GetSprite(this.mHead, "Add");
        this.mLevel = UnityHelper.GetLabel(this.mHead, "Level/Label");
        this.mTips = UnityHelper.GetLabel(this.transform, "Text/Label1");
        this.mDescription = UnityHelper.GetLabel(this.transform, "Text/Label2");
        this.mReplace = UnityHelper.GetButton(this.transform, "Replace");
        this.mStrengthen = UnityHelper.GetButton(this.transform, "Strengthen");

        EventDelegate.Add(this.mReplace.onClick, this.OnClickReplace);
        EventDelegate.Add(this.mStrengthen.onClick, this.OnClickStrengthen);

        UIEventListener.Get(this.mHead).onClick = this.OnClickHead;

        base.Start();
    }

    protected override void CommitData()
    {
        LinkageCellValue data = this.mData as LinkageCellValue;
        if (data != null)
        {
            this.mHead.SetActive(!data.isLock);
            this.mLock.SetActive(data.isLock);

            // Exactly one of the add marker and the icon is visible, depending on whether the slot
            // holds a skill.
            this.mAdd.gameObject.SetActive(data.item == null);
            this.mIcon.gameObject.SetActive(data.item != null);

            this.mTips.text = LinkageHelper.GetTips(data.pos);
            // A locked slot is treated like an empty one, even if it has an item.
            if (data.isLock || (data.item == null))
            {
                this.mTitle.text = "技能" + data.pos + " 未裝備";
                this.mDescription.text = string.Empty;
                this.mReplace.isEnabled = false;
                this.mStrengthen.isEnabled = false;

                // Resets to the lowest frame so a reused cell does not keep a previous skill's
                // quality.
                this.mBorder.spriteName = "item_frame_1";
                this.mColor.spriteName = "frame_color_1";

                // Set even for an unlocked empty slot, although the lock object is hidden then.
                this.mLockLevel.text = data.openLV + "級";
            }
            else
            {
                this.mReplace.isEnabled = true;
                this.mStrengthen.isEnabled = true;
                XmlLinkage xml = XmlModel.Get<XmlLinkage>(data.item.id);
                // The colour string is prefixed to the name, so only the name takes the quality
                // colour.
                string color = ColorConfig.GetColorStr(xml.quality);
                this.mTitle.text = "技能" + data.pos + " " + color + xml.name;
                this.mDescription.text = LinkageHelper.GetDesc(xml, data.item.lv);
                this.mBorder.spriteName = "item_frame_" + xml.quality;
                this.mColor.spriteName = "frame_color_" + xml.quality;
                this.mIcon.spriteName = xml.icon;
                this.mLevel.text = data.item.lv.ToString();
            }
        }
    }

    private void OnClickReplace()
    {
        AudioManager.PlayButtonSound();
        if (this.onTrigger != null)
        {
            this.onTrigger("ClickReplace", this.mData);
        }
    }

    private void OnClickStrengthen()
    {
        AudioManager.PlayButtonSound();
        LinkageCellValue data = this.mData as LinkageCellValue;
        if (this.onTrigger != null)
        {
            // Sends the LinkageValue rather than the cell, which matches the data that the
            // strengthen popup reads.
            this.onTrigger("ClickStrengthen", data.item);
        }
    }

    private void OnClickHead(GameObject go)
    {
        AudioManager.PlayButtonSound();
        // Clicking the head acts the same as the Replace button.
        if (this.onTrigger != null)
        {
            this.onTrigger("ClickReplace", this.mData);
        }
    }
}
