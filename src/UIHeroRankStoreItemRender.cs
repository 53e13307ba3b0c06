/*
 * Renders one arena-shop entry from a ShopArenaItemValue and raises an exchange event from its
 * button. Start caches the price, quantity, icon, frame, name and description widgets and wires
 * the Exchange button. CommitData reads only reward[0]. Its bid picks the XML table and the icon
 * atlas, its quality picks the frame sprites and the name color, and its ctype is set to a
 * matching tag. OnClickExchange reports the entry id with a quantity of 1.
 */
using UnityEngine;

public class UIHeroRankStoreItemRender : UIItemRenderer
{
    private UILabel mLblPrice;
    private UISprite mSprColor;
    private UISprite mSprBorder;
    private UISprite mSprIcon;
    private UILabel mLblNumber;
    private UILabel mLblItemName;
    private UILabel mLblDescription;
    private UIButton mBtnExchange;
    /// <summary>
    /// Atlas prefab from the latest CommitData; each branch reloads it for its own bid.
    /// </summary>
    GameObject atlas;
	protected override void Start()
    {
        mLblPrice = UnityHelper.GetLabel(transform, "Price");
        mBtnExchange = UnityHelper.GetButton(transform, "Exchange");
        mSprColor = UnityHelper.GetSprite(transform, "Canvas/Item/Color");
        mSprBorder = UnityHelper.GetSprite(transform, "Canvas/Item/Border");
        mSprIcon = UnityHelper.GetSprite(transform, "Canvas/Item/Icon");
        mLblNumber = UnityHelper.GetLabel(transform, "Canvas/Number/Label");
        mLblItemName = UnityHelper.GetLabel(transform, "Canvas/Name");
        mLblDescription = UnityHelper.GetLabel(transform, "Canvas/Description");

        EventDelegate.Add(mBtnExchange.onClick, OnClickExchange);
		base.Start();
	}

	protected override void CommitData()
    {
        // Null data or any other data type returns early and leaves the widgets showing their
        // previous entry.
        if (mData == null || !(mData is ShopArenaItemValue))
        {
            return;
        }

        ShopArenaItemValue item = mData as ShopArenaItemValue;
        mLblPrice.text = item.cost.ToString();
        // Requires at least one reward; reward[0] is the only one displayed, and an empty list
        // throws here.
        mLblNumber.text = "數量:" + item.reward[0].num;

        // Each handled bid follows the same steps with a different XML type and atlas: the icon
        // sprite comes from head_icon, the frames and name color from quality, and then a ctype
        // tag is set.
        switch (item.reward[0].bid)
        {
            case ResourceType.ARM:
            {
                XmlItemArm xmlItemArm = XmlModel.Get<XmlItemArm>(item.reward[0].id);
                atlas = AssetManager.LoadAtCommon("EquipIcon");
                mSprIcon.atlas = atlas.GetComponent<UIAtlas>();
                mSprIcon.spriteName = xmlItemArm.head_icon;
                // Quality picks both frame sprites; quality 3, for example, gives frame_color_3
                // and item_frame_3.
                mSprColor.spriteName = "frame_color_" + xmlItemArm.quality;
                mSprBorder.spriteName = "item_frame_" + xmlItemArm.quality;
                mLblItemName.text = xmlItemArm.name;
                // ColorConfig maps the same quality to the name color, which keeps the text and
                // the frame in step.
                mLblItemName.color = ColorConfig.GetColor(xmlItemArm.quality);
                mLblDescription.text = xmlItemArm.info;

                // Written onto the shared ResourceValue, so every holder of this entry sees the
                // ctype afterwards.
                item.reward[0].ctype = "item";
            }	break;
            case ResourceType.DESTINY:
            {
            }	break;
            case ResourceType.TREASURE:
            {
                XmlItemTreasure xmlItemTrea = XmlModel.Get<XmlItemTreasure>(item.reward[0].id);
                // Same steps as ARM, using the TreasureIcon atlas and the treasure tag.
                atlas = AssetManager.LoadAtCommon("TreasureIcon");
                mSprIcon.atlas = atlas.GetComponent<UIAtlas>();
                mSprIcon.spriteName = xmlItemTrea.head_icon;
                mSprColor.spriteName = "frame_color_" + xmlItemTrea.quality;
                mSprBorder.spriteName = "item_frame_" + xmlItemTrea.quality;
                mLblItemName.text = xmlItemTrea.name;
                mLblItemName.color = ColorConfig.GetColor(xmlItemTrea.quality);
                mLblDescription.text = xmlItemTrea.info;

                item.reward[0].ctype = "treasure";
            }	break;
            case ResourceType.TOTEM:
            {
            }	break;
            case ResourceType.FODDER:
            {
            }	break;
            case ResourceType.DIRECT:
            {
                XmlItemDirect xmlItemDire = XmlModel.Get<XmlItemDirect>(item.reward[0].id);
                // DIRECT items use the DirectIcon atlas and the item_consume tag.
                atlas = AssetManager.LoadAtCommon("DirectIcon");
                mSprIcon.atlas = atlas.GetComponent<UIAtlas>();
                mSprIcon.spriteName = xmlItemDire.head_icon;
                mSprColor.spriteName = "frame_color_" + xmlItemDire.quality;
                mSprBorder.spriteName = "item_frame_" + xmlItemDire.quality;
                mLblItemName.text = xmlItemDire.name;
                mLblItemName.color = ColorConfig.GetColor(xmlItemDire.quality);
                mLblDescription.text = xmlItemDire.info;

                item.reward[0].ctype = "item_consume";
            }	break;
            case ResourceType.HERO:
            {
                XmlHero xmlHer = XmlModel.Get<XmlHero>(item.reward[0].id);
                // Heroes take their icon from the HeadIcon atlas and are tagged hero.
                atlas = AssetManager.LoadAtCommon("HeadIcon");
                mSprIcon.atlas = atlas.GetComponent<UIAtlas>();
                mSprIcon.spriteName = xmlHer.head_icon;
                mSprColor.spriteName = "frame_color_" + xmlHer.quality;
                mSprBorder.spriteName = "item_frame_" + xmlHer.quality;
                mLblItemName.text = xmlHer.name;
                mLblItemName.color = ColorConfig.GetColor(xmlHer.quality);
                mLblDescription.text = xmlHer.info;

                item.reward[0].ctype = "hero";
            }	break;
            case ResourceType.EQUIP:
            {
            }	break;
            case ResourceType.FRAGMENT:
            {
                XmlResourceBaseCell xmlResource = XmlModel.Get<XmlResourceBaseCell>(item.reward[0].id);
                // Fragments read XmlResourceBaseCell, reuse the DirectIcon atlas and are tagged
                // resource.
                atlas = AssetManager.LoadAtCommon("DirectIcon");
                mSprIcon.atlas = atlas.GetComponent<UIAtlas>();
                mSprIcon.spriteName = xmlResource.head_icon;
                mSprColor.spriteName = "frame_color_" + xmlResource.quality;
                mSprBorder.spriteName = "item_frame_" + xmlResource.quality;
                mLblItemName.text = xmlResource.name;
                mLblItemName.color = ColorConfig.GetColor(xmlResource.quality);
                mLblDescription.text = xmlResource.name;

                item.reward[0].ctype = "resource";
            }	break;
            case ResourceType.HERO_DEBRIS:
            {
            }	break;
            case ResourceType.PEACH:
            {
            }	break;
            case ResourceType.SOUL_STONE:
            {
            }	break;
        }
	}


    private void Handler(string name, object data)
    {
        if (name == UIGoodsItemRenderer.ITEM_CLICK)
        {
            UIGoodsItemRenderer.ShowItem(data);
        }
    }

    private void OnClickExchange()
    {
        // Without an assigned eventHandler, the button does nothing.
        if (eventHandler != null)
        {
            ASObject ob = new ASObject();
            ob["id"] = (mData as ShopArenaItemValue).id;
            // Each press asks for exactly one unit of the entry.
            ob["num"] = 1;
            eventHandler("OnClickExchange", ob);
        }
    }
}
