/*
 * Card showing one collect record at one level: a goods icon, a level label, and a buff label
 * computed from the item or treasure table. Start builds the icon child, and CommitData fills
 * everything from mData, a CollectInfoVO set by EquipBuffUpController.
 */
using System;
using UnityEngine;

public class EquipBuffUpItemRenderer : UIItemRenderer
{
    private UIGoodsItemRenderer mItemRender;
    private UILabel mLblBuff;
    private UILabel mLblLevel;

    protected override void Start()
    {
        GameObject goodsItemRenderer = AssetManager.LoadAtControls("GoodsItemRenderer");
        GameObject mGoodsItemRenderer = Instantiate(goodsItemRenderer) as GameObject;
        mGoodsItemRenderer.transform.parent = gameObject.transform;
        mGoodsItemRenderer.transform.localPosition = Vector3.zero;
        mGoodsItemRenderer.transform.localScale = Vector3.one;
        // The icon's collider is removed so the card ignores taps.
        Destroy(mGoodsItemRenderer.GetComponent<BoxCollider>());
        mItemRender = mGoodsItemRenderer.GetComponent<UIGoodsItemRenderer>();
        UnityHelper.GetLabel(mItemRender, "Name").gameObject.SetActive(false);
        mLblBuff = UnityHelper.GetLabel(transform, "LabelBuff");
        mLblLevel = UnityHelper.GetLabel(transform, "LabelLevel");
        base.Start();
    }

    protected override void CommitData()
    {
        base.CommitData();
        CollectInfoVO data = (CollectInfoVO)mData;
        mLblLevel.text = "收集等級: [00ff00]" + data.level + "級";
        mLblLevel.MakePixelPerfect();

        // The type must be "item" or "treasure"; otherwise attr stays empty and attr[0] below
        // throws.
        string[] attr = new string[0];
        if (data.type == "item")
        {
            attr = XmlModel.Get<XmlItemArm>(data.id).list_attribute3.Split(',');
        }
        if (data.type == "treasure")
        {
            attr = XmlModel.Get<XmlItemTreasure>(data.id).list_attribute1.Split(',');
        }

        // attr holds an attribute id and then a base value. Items show base × level, so "5,30" at
        // level 3 shows +90.
        XmlNumericBaseCell nbc = XmlModel.Get<XmlNumericBaseCell>(int.Parse(attr[0]));
        int pn = 0;

        pn = int.Parse(attr[1]);
        if (data.type == "item")
        {
            mLblBuff.text = "當前屬性: [00ff00]" + nbc.display_st + "+" + (pn * data.level).ToString();
        }
        if (data.type == "treasure")
        {
            string[] adds = XmlModel.Get<XmlItemTreasure>(data.id).add_attribute.Split(',');
            // Treasures add the second field of add_attribute for each level above 1. With base
            // 30, add 10 and level 3 the result is 30 + 2 × 10 = 50; level 0 or 1 gives 30.
            int AddLvl = Math.Max(data.level - 1, 0);
            int Result = pn + (AddLvl * int.Parse(adds[1]));
            mLblBuff.text = "當前屬性: [00ff00]" + nbc.display_st +"+"+ Result;
        }

        mLblBuff.MakePixelPerfect();

        ResourceValue rv = new ResourceValue();
        rv.id = data.id;
        rv.num = 1;
        rv.ctype = data.type;
        mItemRender.Data = rv.ToValue();
    }
}
