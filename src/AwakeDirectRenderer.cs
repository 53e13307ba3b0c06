/*
 * Renders one awaken equipment entry in the bag list. CommitData looks up the item's table row by
 * item_id and fills the icon, quality frame, name colour, count and an attribute summary. The use
 * button raises a sell event through eventHandler, while tapping the icon opens AwakeEquipPopup in
 * view-only mode.
 */
using UnityEngine;

using System;

public class AwakeDirectRenderer : UIItemRenderer
{
    private UISprite mColor;
    private UISprite mBorder;
    private UISprite mIcon;
    private GameObject mNew;
    private UILabel mName;
    private UILabel mNumber;
    private UILabel mDescription;

    private UIButton mButtonUse;

    protected override void Start()
    {
        mColor = UnityHelper.GetSprite(transform, "Item/Color");
        mBorder = UnityHelper.GetSprite(transform, "Item/Border");
        mIcon = UnityHelper.GetSprite(transform, "Item/Icon");
        mNew = UnityHelper.GetObject(transform, "Item/New");
        mName = UnityHelper.GetLabel(transform, "Name");
        mNumber = UnityHelper.GetLabel(transform, "Number/Label");
        mDescription = UnityHelper.GetLabel(transform, "Description/Label");


        mButtonUse = UnityHelper.GetButton(transform, "ButtonUse");
        UILabel lbl_BtnUse = UnityHelper.GetLabel(mButtonUse, "Label");
        lbl_BtnUse.text = "熔鍊";
        lbl_BtnUse.MakePixelPerfect();
        EventDelegate.Add(mButtonUse.onClick, OnUseItem);


        UIEventListener.Get(mIcon.gameObject).onClick = OnClickItem;

        base.Start();
        base.Start();
    }

    private void OnUseItem()
    {
        if (eventHandler != null)
        {
            // The controller reads this event type and opens the quantity window to melt the item.
            eventHandler(AwakeEventType.ON_CLICK_AWAKE_EQUIP_SELL, mData);
        }
    }

    private void OnClickItem(GameObject go)
    {
        if (eventHandler != null)
        {
            AwakeBagValue bagData = (AwakeBagValue)mData;
            // isShow 1 makes the popup hide its count and its equip and buy buttons and show only
            // the return button. The flag is set on the shared bag entry object itself.
            bagData.isShow = 1;
            AwakeEquipPopup.Show(bagData, null);
        }
    }

    protected override void CommitData()
    {
        if (mData != null)
        {
            AwakeBagValue bagData = (AwakeBagValue)mData;
            XmlHeroAwakenDirect value = XmlModel.Get<XmlHeroAwakenDirect>(bagData.item_id);
            mIcon.spriteName = value.icon;
            mNew.SetActive(false);
            mColor.spriteName = "frame_color_" + value.quality;
            mBorder.spriteName = "item_frame_" + value.quality;
            mName.color = ColorConfig.GetColor(value.quality);
            mName.text = value.name;
            mNumber.text = "數量: " + bagData.num;
            // add_attribute holds "id,value" pairs joined by '|'. Ids with num_type 1 show the raw
            // value, and the rest are divided by 10 as a percentage, so "25" becomes "2.5%".
            String[] atts = value.add_attribute.Split('|');
            String desc = string.Empty;
            for (int i = 0; i < atts.Length; i++)
            {
                String[] str = atts[i].Split(',');
                XmlNumericBaseCell n = XmlModel.Get<XmlNumericBaseCell>(int.Parse(str[0]));
                float f = float.Parse(str[1]);
                String v;
                if (n.num_type == 1)
                {
                    v = f.ToString();
                }
                else
                {
                    v = (f / 10.0f) + "%";
                }

                // Entries at odd indices end a line and entries at even indices are followed by
                // three spaces, giving two attributes per row. With three entries the text reads
                // "A +x   B +y\nC +z   ".
                if (Convert.ToBoolean(i & 1))
                {
                    desc += n.display + " +" + v + "\n";
                }
                else
                {
                    desc += n.display + " +" + v + "   ";
                }
            }


            mDescription.text = desc;
            mDescription.MakePixelPerfect();
        }
    }
}
