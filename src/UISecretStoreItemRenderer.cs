/*
 * Draws one slot of the secret store. On Start it builds an embedded goods item and looks up the
 * price, buy button and tag widgets. CommitData passes the entry's bid, id and num to the goods
 * item. It copies the item's name label into this slot's own name label, and reads the price and
 * currency icon from the XmlMystery row for the entry's sid. The buy button is enabled only while
 * the item is unowned. A buy click is sent to the owner as "click_buy".
 */
using UnityEngine;

public class UISecretStoreItemRenderer : UIItemRenderer
{
    private GameObject itemPrice;
    private UILabel labelItemName;
    private UILabel labelItemPrice;
    private UISprite spriteTypeIcon;
    private UIButton buttonBuy;

    private GameObject atlas;
    private GameObject atlasBg;
    private object dataObject;

    private UILabel mName;

    GameObject mGoPartnerOrHero;
    UILabel mLblPartnerOrHero;

    private UIGoodsItemRenderer itemRenderer;

    protected override void Start()
    {
        itemPrice = UnityHelper.GetObject(transform, "ItemPrice");
        labelItemName = UnityHelper.Get<UILabel>(transform, "ItemName");
        labelItemPrice = UnityHelper.Get<UILabel>(itemPrice, "Price");
        buttonBuy = UnityHelper.Get<UIButton>(transform, "Buy");
        spriteTypeIcon = UnityHelper.GetSprite(itemPrice, "TypeIcon");
        EventDelegate.Add(buttonBuy.onClick, OnClickBuy);

        GameObject itemPrefab = AssetManager.LoadAtModule("GoodsItemRenderer", "Controls");
        GameObject itemgo = Instantiate(itemPrefab) as GameObject;

        itemgo.transform.parent = transform;
        itemgo.transform.localScale = Vector3.one;
        // The embedded goods item is placed 95 units left of the slot's centre, and its own name
        // label is hidden. That name is shown instead in labelItemName.
        itemgo.transform.localPosition = new Vector3(-95, -2, 0);
        itemRenderer = itemgo.GetComponent<UIGoodsItemRenderer>();

        mName = UnityHelper.GetLabel(itemgo, "Name");
        mName.gameObject.SetActive(false);

        mGoPartnerOrHero = UnityHelper.GetObject(transform, "PartnerOrHero");
        mLblPartnerOrHero = UnityHelper.GetLabel(mGoPartnerOrHero, "Label");

        base.Start();
    }

    void OnClickBuy()
    {
        AudioManager.PlayButtonSound();
        eventHandler("click_buy", mData);
    }

    private void OnClickItem(string type, object data)
    {
        // Clicking the embedded goods icon opens its detail view, but only for the
        // "clickGoodsItem" type with non-null data.
        if (type == "clickGoodsItem" && data != null)
        {
            UIGoodsItemRenderer.ShowItem(data);
        }
    }

    protected override void CommitData()
    {
        // A direct cast, so data of any other type throws here, while null passes on to the check
        // below.
        SecretStoreItemValue value = (SecretStoreItemValue)mData;
        if (value != null)
        {
            if (itemRenderer != null)
            {
                ResourceValue rv = new ResourceValue();
                rv.bid = value.bid;
                rv.id = value.id;
                rv.num = value.num;
                itemRenderer.Data = rv.ToValueByBID();
                itemRenderer.eventHandler = OnClickItem;
                // Copies whatever the hidden inner Name label holds after the goods item's Data is
                // set.
                labelItemName.color = mName.color;
                labelItemName.text = mName.text;
            }

            XmlMystery xmlMystery = XmlModel.Get<XmlMystery>(value.sid);
            // Spend type 99902 shows the gold icon and 99906 the ghost icon. Any other type keeps
            // the sprite the slot already had.
            if (xmlMystery.spend_type == 99902)
            {
                spriteTypeIcon.spriteName = "gold";
            }
            else if (xmlMystery.spend_type == 99906)
            {
                spriteTypeIcon.spriteName = "ghost";
            }

            labelItemPrice.text = xmlMystery.spend_num.ToString();
            // A has value of 0 means unowned. The model sets it to 1 after a successful buy, which
            // disables the button.
            buttonBuy.isEnabled = (value.has == 0);
            // An item in the lineup takes priority over a partner for the tag text. The tag object
            // is shown only when one of the two flags is set.
            mLblPartnerOrHero.text = value.isOnline ? ColorConfig.OrangeString + "出戰中" :
                (value.isPartner ? (ColorConfig.GreenString + "小夥伴") : string.Empty);
            mGoPartnerOrHero.SetActive(value.isPartner || value.isOnline);
        }
    }
}
