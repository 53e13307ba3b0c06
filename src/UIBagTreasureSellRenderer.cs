using UnityEngine;

/// <summary>
/// Treasure row with a check box, for selling or picking treasures as material. Data is a
/// TreasureCheckValue; ticking the box writes isSelected back into it and raises "Change" with it.
/// The sale price shows beside the silver coin.
/// </summary>
public class UIBagTreasureSellRenderer : UIItemRenderer
{
    private UISprite mIcon;
    private UILabel mName;
    private UILabel mLevel;
    private UILabel mPrice;
    private UIToggle mCheck;

    protected override void Start()
    {
        mIcon = UnityHelper.GetSprite(transform, "Item/Icon");
        mName = UnityHelper.GetLabel(transform, "Name");
        mLevel = UnityHelper.GetLabel(transform, "Level");
        mPrice = UnityHelper.GetLabel(transform, "SilverCoin/Label");
        mCheck = UnityHelper.Get<UIToggle>(transform, "CheckBox");
        EventDelegate.Add(mCheck.onChange, OnCheckChange);
        base.Start();
    }

    protected override void CommitData()
    {
        TreasureCheckValue value = mData as TreasureCheckValue;
        if (value == null || value.treasure == null)
        {
            return;
        }
        XmlItemTreasure xml = XmlModel.Get<XmlItemTreasure>(value.treasure.item_id);
        if (xml != null)
        {
            mIcon.spriteName = xml.head_icon;
            mName.color = ColorConfig.GetColor(xml.quality);
            mName.text = xml.name;
            mPrice.text = xml.sell_num.ToString();
        }
        mLevel.text = "Lv." + value.treasure.level;
        mCheck.value = value.isSelected;
    }

    private void OnCheckChange()
    {
        TreasureCheckValue value = mData as TreasureCheckValue;
        // Redrawing sets the box to the stored state; only a real change is reported.
        if (value == null || value.isSelected == mCheck.value)
        {
            return;
        }
        value.isSelected = mCheck.value;
        if (eventHandler != null)
        {
            eventHandler("Change", value);
        }
    }
}
