using UnityEngine;

/// <summary>
/// Item row with a check box, for selling items from the bag (prefab Bag/BagDirectSellRenderer). Data is a
/// DirectCheckValue; ticking the box writes isSelected back into it and raises "Change" with it. The count
/// and the sale price of the whole stack show beside the silver coin.
/// </summary>
public class UIBagDirectSellRenderer : UIItemRenderer
{
    private UISprite mIcon;
    private UILabel mName;
    private UILabel mNumber;
    private UILabel mPrice;
    private UIToggle mCheck;

    protected override void Start()
    {
        mIcon = UnityHelper.GetSprite(transform, "Item/Icon");
        mName = UnityHelper.GetLabel(transform, "Name");
        mNumber = UnityHelper.GetLabel(transform, "Number");
        mPrice = UnityHelper.GetLabel(transform, "SilverCoin/Label");
        mCheck = UnityHelper.Get<UIToggle>(transform, "CheckBox");
        EventDelegate.Add(mCheck.onChange, OnCheckChange);
        base.Start();
    }

    protected override void CommitData()
    {
        DirectCheckValue value = mData as DirectCheckValue;
        if (value == null || value.direct == null)
        {
            return;
        }
        XmlItemDirect xml = XmlModel.Get<XmlItemDirect>(value.direct.item_id);
        if (xml != null)
        {
            mIcon.spriteName = xml.head_icon;
            mName.color = ColorConfig.GetColor(xml.quality);
            mName.text = xml.name;
            // SellItemPopup sells the whole stack: sell_num times the count.
            mPrice.text = (xml.sell_num * value.direct.num).ToString();
        }
        mNumber.text = "數量: " + value.direct.num;
        mCheck.value = value.isSelected;
    }

    private void OnCheckChange()
    {
        DirectCheckValue value = mData as DirectCheckValue;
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
