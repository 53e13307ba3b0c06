/*
 * Draws one nature entry. The icon, name and description come from the XmlAttributegameAltar row
 * for aid. When finish is 1 it shows the flag and dark overlay; when finish is 0 it shows the
 * money cost. A click forwards the data as ON_CLICK_ATTRIBUTE_NATURE in either state, and the
 * controller ignores finished ones.
 */
using UnityEngine;

public class AttributeGameNatureItemRenderer : UIItemRenderer
{
    private UISprite mIcon;

    private UISprite mFlag;

    private UILabel mLblDesc;

    private UILabel mLblGold;

    private GameObject mBlack;

    private GameObject mGold;

    /// <summary>
    /// 初始化操作
    /// </summary>
    protected override void Start()
    {
        this.mIcon = UnityHelper.GetSprite(this.transform, "Background/Icon");
        this.mFlag = UnityHelper.GetSprite(this.transform, "Background/Flag");
        this.mFlag.gameObject.SetActive(false);
        this.mLblDesc = UnityHelper.GetLabel(this.transform, "Background/LabelDesc");
        this.mLblDesc.text = string.Empty;
        this.mLblDesc.MakePixelPerfect();
        this.mGold = UnityHelper.GetObject(this.transform, "Background/Gold");
        this.mGold.gameObject.SetActive(false);
        this.mLblGold = UnityHelper.GetLabel(mGold, "icon/Label");
        this.mLblGold.text = string.Empty;
        this.mLblGold.MakePixelPerfect();
        this.mBlack = UnityHelper.GetObject(this.transform, "bg");
        this.mBlack.SetActive(false);
        UIEventListener.Get(this.gameObject).onClick = this.OnClickItem;
        base.Start();
    }

    private void OnClickItem(GameObject go)
    {
        if (this.eventHandler != null)
        {
            this.eventHandler(AttributeGameEventType.ON_CLICK_ATTRIBUTE_NATURE, this.mData);
        }
    }

    protected override void CommitData()
    {
        if (this.mData != null)
        {
            AttributeNatureInfoVO info = (AttributeNatureInfoVO)this.mData;
            XmlAttributegameAltar altar = XmlModel.Get<XmlAttributegameAltar>(info.aid);
           

            // A finish value other than 0 or 1 hides the flag, the overlay and the cost together.
            this.mFlag.gameObject.SetActive(info.finish == 1);
            this.mGold.gameObject.SetActive(info.finish == 0);
            this.mBlack.SetActive(info.finish == 1);
            this.mIcon.spriteName = altar.icon;
            // MakePixelPerfect sizes the icon to its sprite, then the size is fixed at 80 by 80 so
            // all icons match.
            this.mIcon.MakePixelPerfect();
            this.mIcon.width = 80;
            this.mIcon.height = 80;
            this.mLblGold.text = info.money.ToString();
            this.mLblGold.MakePixelPerfect();
            this.mLblDesc.text = altar.name + "\n" + altar.info;
            this.mLblDesc.MakePixelPerfect();
        }
    }
}
