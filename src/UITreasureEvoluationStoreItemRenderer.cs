/*
 * Draws one item in the parts store with its icon, name, price and buy button. CommitData builds a
 * ResourceValue from the store item's bid, id and num, shows it through a goods renderer, and
 * copies that renderer's name into this item's name label. The price and its currency icon come
 * from the shop XML row for the item's sid. The buy button raises CLICK_BUY with the item to the
 * store, and is enabled only while has is 0.
 */
using System;
using UnityEngine;

/// <summary>
/// 兵器商店渲染组件
/// </summary>
public class UITreasureEvoluationStoreItemRenderer : UIItemRenderer
{
    protected GameObject itemPrice;
    protected UILabel labelItemName;
    protected UILabel labelItemPrice;
    protected UISprite spriteTypeIcon;
    protected UIButton buttonBuy;
    protected GameObject atlas;
    protected GameObject atlasBg;
    protected object dataObject;
    protected UIGoodsItemRenderer itemRenderer;
    protected UILabel mName;

    /// <summary>
    /// 初始化组件引用
    /// </summary>
    protected override void Start()
    {
        InitView(transform);
        base.Start();
    }

    protected void InitView(Transform go)
    {
        itemPrice = UnityHelper.GetObject(go, "ItemPrice");
        labelItemName = UnityHelper.Get<UILabel>(go, "ItemName");
        labelItemPrice = UnityHelper.Get<UILabel>(itemPrice, "Price");
        buttonBuy = UnityHelper.Get<UIButton>(go, "Buy");
        spriteTypeIcon = UnityHelper.GetSprite(itemPrice, "TypeIcon");

        EventDelegate.Add(buttonBuy.onClick, OnClickBuy);

        GameObject go2 = AssetManager.LoadAtModule("GoodsItemRenderer", "Controls");
        GameObject viewGo = Instantiate(go2) as GameObject;
        viewGo.transform.parent = go;
        viewGo.transform.localScale = Vector3.one;
        // The goods icon sits left of the name and price, and its own name label is hidden because
        // labelItemName shows the name instead.
        viewGo.transform.localPosition = new Vector3(-95f, -2f, 0f);
        itemRenderer = viewGo.GetComponent<UIGoodsItemRenderer>();

        mName = UnityHelper.GetLabel(viewGo, "Name");
        mName.gameObject.SetActive(false);
    }

    void OnClickBuy()
    {
        AudioManager.PlayButtonSound();
        eventHandler(TreasureEvoluationEventType.CLICK_BUY, mData);
    }

    protected void OnClickItem(string type, object data)
    {
        if (type == "clickGoodsItem" && data != null)
        {
            UIGoodsItemRenderer.ShowItem(data);
        }
    }

    protected override void  CommitData()
    {
        TreasureEvoluationStoreItemValue rValue = (TreasureEvoluationStoreItemValue)mData;
        if (rValue != null)
        {
            if (itemRenderer != null)
            {
                ResourceValue rv = new ResourceValue();
                rv.bid = rValue.bid;
                rv.id = rValue.id;
                rv.num = rValue.num;

                itemRenderer.Data = rv.ToValueByBID();
                itemRenderer.eventHandler = OnClickItem;

                labelItemName.color = mName.color;
                labelItemName.text = mName.text;
            }

            XmlEvolvedShop xmlEvolvedShop = XmlModel.Get<XmlEvolvedShop>(rValue.sid);

            string[] spendType = xmlEvolvedShop.spend_type.Split(',');
            // The currency icon is picked from the shop row's spend_type: the exact string
            // "6,12118" gets one sprite, and any value whose first two parts are "9" and "99902"
            // gets the other. Any other spend_type leaves the previous sprite in place.
            if (xmlEvolvedShop.spend_type == "6,12118")
            {
                spriteTypeIcon.spriteName = "daoju_lingjian";
            }
            else if (spendType[0] == "9" && spendType[1] == "99902")
            {
                spriteTypeIcon.spriteName = "daoju_05";
            }
            labelItemPrice.text = xmlEvolvedShop.spend_num.ToString();

            // The buy button is enabled only when has is 0, so an item already bought cannot be
            // bought again from this view.
            buttonBuy.isEnabled = rValue.has == 0;
            // The name is copied again from the goods renderer's GoodName label after the price is
            // set, so the colour and text here are the ones shown on screen.
            labelItemName.color = itemRenderer.GoodName.color;
            labelItemName.text = itemRenderer.GoodName.text;
        }
    }
}
