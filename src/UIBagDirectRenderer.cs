using UnityEngine;

/// <summary>
/// Item row of the bag (prefab Bag/BagDirectRenderer). Data is a DirectValue: icon, name, count and description. A
/// tap on the row raises "ClickItem" (the base); the use button raises "UseItem" with the item.
/// </summary>
public class UIBagDirectRenderer : UIItemListItemRenderers
{
    private UISprite mIcon;
    private UISprite mColor;
    private UILabel mName;
    private UILabel mNumber;
    private UILabel mInfo;

    protected override void Start()
    {
        mIcon = UnityHelper.GetSprite(transform, "Item/Icon");
        mColor = UnityHelper.GetSprite(transform, "Item/Color");
        mName = UnityHelper.GetLabel(transform, "Name");
        mNumber = UnityHelper.GetLabel(transform, "Number");
        mInfo = UnityHelper.GetLabel(transform, "Info");
        EventDelegate.Add(UnityHelper.GetButton(transform, "ButtonUse").onClick, OnUse);
        base.Start();
    }

    private void OnUse()
    {
        AudioManager.PlayButtonSound();
        if (eventHandler != null)
        {
            eventHandler(BagEventType.USE_ITEM, mData);
        }
    }

    protected override void CommitData()
    {
        DirectValue value = mData as DirectValue;
        XmlItemDirect xml = value != null ? XmlModel.Get<XmlItemDirect>(value.item_id) : null;
        if (xml == null)
        {
            return;
        }
        mIcon.spriteName = xml.head_icon;
        mColor.spriteName = "frame_color_" + xml.quality;
        mName.color = ColorConfig.GetColor(xml.quality);
        mName.text = xml.name;
        mNumber.text = "數量: " + value.num;
        mInfo.text = xml.info;
    }
}
