/*
 * Store row for one XmlGemExchange entry. Start binds the labels, instantiates a GoodsItemRenderer
 * under the Item node and wires the exchange button. CommitData parses direct_id to fill the goods
 * cell, description, quantity and price. Clicking exchange raises CLICK_EXCHAGE with the row's
 * entry.
 */
using System;
using UnityEngine;

public class UITreasureStoneStoreRenderer : UIItemRenderer {
    private UILabel mNeed;
    private UISprite mCost;
    private UILabel mName;
    private UILabel mDescription;
    private UILabel mNumber;
    private UIGoodsItemRenderer mGoodsItemRenderer;

    public UITreasureStoneStoreRenderer():base()
    {

    }

    protected override void Start()
    {
        GameObject itemObject = UnityHelper.GetObject(transform, "Item");
        mNeed = UnityHelper.GetLabel(transform, "Need");
        mCost = UnityHelper.GetSprite(transform, "Cost");
        mName = UnityHelper.GetLabel(transform, "Name");
        mDescription = UnityHelper.GetLabel(transform, "Description");
        mNumber = UnityHelper.GetLabel(itemObject, "Number");

        GameObject asset = AssetManager.LoadAtControls("GoodsItemRenderer");
        // The copy is placed under Item with unit scale and zero local position, so it sits in the
        // item slot at its prefab size.
        GameObject copy = GameObject.Instantiate(asset) as GameObject;
        copy.transform.parent = itemObject.transform;
        copy.transform.localScale = Vector3.one;
        copy.transform.localPosition = Vector3.zero;
        UILabel UILabel = UnityHelper.GetLabel(copy, "Name");
        // The copy's own name label is hidden because the row shows the name in its separate Name
        // label.
        UILabel.gameObject.SetActive(false);
        mGoodsItemRenderer = copy.GetComponent<UIGoodsItemRenderer>();

        UIButton button = UnityHelper.GetButton(transform, "Exchange");
        EventDelegate.Add(button.onClick, OnClickExchange);
        base.Start();
    }

    protected override void CommitData()
    {
        XmlGemExchange xml = mData as XmlGemExchange;
        if (xml != null)
        {
            // direct_id needs at least three comma-separated fields, e.g. "1,2001,5"; with fewer
            // fields the indexing below throws.
            string[] direct = xml.direct_id.Split(new char[] { ',' });//{道具类型（1道具，2魂器），道具ID，道具数量}      ；
            // Looked up by the id string; a missing entry only leaves the description unchanged.
            XmlItemDirect xmlItem = XmlModel.Get<XmlItemDirect>(direct[1]);
            mName.text = xml.name;
            if (xmlItem != null)
            {
                mDescription.text = xmlItem.info;
            }

            ResourceValue value = new ResourceValue();
            value.bid = int.Parse(direct[0]);
            value.id = int.Parse(direct[1]);
            // The goods cell gets a zero count, and the quantity is shown separately from the
            // third field.
            value.num = 0;
            mGoodsItemRenderer.Data = value.ToValueByBID();
            mNumber.text = "數量:"+direct[2];

            // A nonzero buy_cuilian takes precedence and is shown with the suipian sprite;
            // otherwise buy_price is shown with gold.
            if (xml.buy_cuilian != 0)
            {
                mCost.spriteName = "suipian";
                mNeed.text = xml.buy_cuilian.ToString();
            }
            else
            {
                mCost.spriteName = "gold";
                mNeed.text = xml.buy_price.ToString();
            }
        }
    }

    private void OnClickExchange()
    {
        if (eventHandler != null)
        {
            eventHandler(TreasureStoneEventType.CLICK_EXCHAGE, mData);
        }
    }
}
