/*
 * Draws one store item from a HellStoreItemValue. InitView creates a child goods renderer for the
 * icon, hides that renderer's own name label and wires the buy button. CommitData passes bid, id
 * and num to the child renderer, then looks up XmlHellShop by sid to get the price and the
 * currency icon. The buy button is enabled only while has is 0. Buying raises "click_buy" with the
 * row data, and clicking the goods icon opens its details.
 */
using UnityEngine;

public class UIHellStoreItemRenderer : UIItemRenderer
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

        GameObject prefab = AssetManager.LoadAtModule("GoodsItemRenderer", "Controls");
        GameObject obj = Instantiate(prefab) as GameObject;
        obj.transform.parent = go;
        obj.transform.localScale = Vector3.one;
        // Places the child goods renderer at a fixed offset inside the row.
        obj.transform.localPosition = new Vector3(-95, -2, 0);
        itemRenderer = obj.GetComponent<UIGoodsItemRenderer>();

        mName = UnityHelper.GetLabel(obj, "Name");
        // The child's name stays hidden, and its text and colour are copied into labelItemName so
        // that only one name is shown.
        mName.gameObject.SetActive(false);
    }

    private void OnClickBuy()
    {
        AudioManager.PlayButtonSound();
        eventHandler.Invoke("click_buy", mData);
    }
    protected void OnClickItem(string type, object data)
    {
        if (type == "clickGoodsItem" && data != null)
        {
            UIGoodsItemRenderer.ShowItem(data);
        }
    }

    protected override void CommitData()
    {
        HellStoreItemValue item = (HellStoreItemValue)mData;

        if (item != null)
        {
            if (itemRenderer != null)
            {
                ResourceValue data = new ResourceValue();
                data.bid = item.bid;
                data.id = item.id;
                data.num = item.num;
                itemRenderer.Data = data.ToValueByBID();
                itemRenderer.eventHandler = new TypeEventHandler(OnClickItem);
                labelItemName.color = mName.color;
                labelItemName.text = mName.text;
            }

            XmlHellShop xml = XmlModel.Get<XmlHellShop>(item.sid);
            string[] spend = xml.spend_type.Split(',');

            // The currency icon is chosen by matching the spend type exactly or by its first two
            // fields. Any other spend type leaves the icon as it was.
            if (xml.spend_type == "6,12093")
            {
                spriteTypeIcon.spriteName = "daoju_yanghun";
            }
            else if (spend[0] == "9" && spend[1] == "99902")
            {
                spriteTypeIcon.spriteName = "daoju_05";
            }

         

            labelItemPrice.text = xml.spend_num.ToString();

            buttonBuy.isEnabled = item.has == 0;

            // The name is read back from the child renderer after its Data is set, so the label
            // matches the item's quality colour.
            labelItemName.color = itemRenderer.GoodName.color;
            labelItemName.text = itemRenderer.GoodName.text;
        }
    }


}
