/*
 * Renders one upgrade material cell showing the player's owned count against the required count,
 * plus a click-through to its detail popup. The bid selects the config table, the icon atlas and
 * where the owned count comes from. bid 9 reads the user's seyen field, bid 6 a direct item count,
 * and bid 7 the number of matching heroes. Any other bid leaves the cell unchanged.
 */
using UnityEngine;

public class UILinkageMaterialRender : UIItemRenderer
{
    private UISprite mBorder;

    private UISprite mColor;

    private UISprite mIcon;

    private UILabel mNumber;

    protected override void Start()
    {
        this.mBorder = UnityHelper.GetSprite(this.transform, "Border");
        this.mColor = UnityHelper.GetSprite(this.transform, "Color");
        this.mIcon = UnityHelper.GetSprite(this.transform, "Icon");
        this.mNumber = UnityHelper.GetLabel(this.transform, "Number");

        base.Start();
    }

    protected override void CommitData()
    {
        ResourceValue data = this.mData as ResourceValue;
        if (data != null)
        {
            // The count is compared with user.seyen rather than an item lookup.
            if (data.bid == 9)
            {
                XmlResourceBaseCell xmlResource = XmlModel.Get<XmlResourceBaseCell>(data.id);
                this.mBorder.spriteName = "item_frame_" + xmlResource.quality;
                this.mColor.spriteName = "frame_color_" + xmlResource.quality;
                UIAtlas directIconAtlas = AssetManager.LoadAtCommon("DirectIcon", typeof(UIAtlas)) as UIAtlas;
                this.mIcon.atlas = directIconAtlas;
                this.mIcon.spriteName = xmlResource.head_icon;

                UserValue user = GlobalModel.GetUser();
                // Owned/required text turns green once the requirement is met. Example: seyen 3
                // against num 5 shows "3/5" in red.
                this.mNumber.text = user.seyen + "/" + data.num;
                this.mNumber.color = user.seyen >= data.num ? Color.green : Color.red;
            }
            else if (data.bid == 6)
            {
                XmlItemDirect xmlItemDirect = XmlModel.Get<XmlItemDirect>(data.id);
                this.mBorder.spriteName = "item_frame_" + xmlItemDirect.quality;
                this.mColor.spriteName = "frame_color_" + xmlItemDirect.quality;
                UIAtlas directIconAtlas = AssetManager.LoadAtCommon("DirectIcon", typeof(UIAtlas)) as UIAtlas;
                this.mIcon.atlas = directIconAtlas;
                this.mIcon.spriteName = xmlItemDirect.head_icon;

                GlobalModel global = ModelManager.GetModel<GlobalModel>();
                DirectValue directData = global.GetDirectByID(data.id);
                // An item the player has never held counts as 0.
                int count = directData == null ? 0 : directData.num;
                this.mNumber.text = count + "/" + data.num;
                this.mNumber.color = count >= data.num ? Color.green : Color.red;
            }
            else if (data.bid == 7)
            {
                XmlHero xmlHero = XmlModel.Get<XmlHero>(data.id);
                this.mBorder.spriteName = "item_frame_" + xmlHero.quality;
                this.mColor.spriteName = "frame_color_" + xmlHero.quality;
                UIAtlas headIconAtlas = AssetManager.LoadAtCommon("HeadIcon", typeof(UIAtlas)) as UIAtlas;
                this.mIcon.atlas = headIconAtlas;
                this.mIcon.spriteName = xmlHero.head_icon;

                GlobalModel global = ModelManager.GetModel<GlobalModel>();
                // Counts the owned heroes with this id through the global model.
                int count = global.GetHeroesCountByID(data.id, 0);
                this.mNumber.text = count + "/" + data.num;
                this.mNumber.color = count >= data.num ? Color.green : Color.red;
            }
        }
    }

    private void OnClick()
    {
        ResourceValue data = this.mData as ResourceValue;
        if ( data != null)
        {
            if (data.bid == 6)
            {
                // bid 6 and bid 7 convert the resource before opening a popup. bid 9 passes the
                // raw ResourceValue instead.
                object value = data.ToValueByBID();
                DirectPopup.Show(value);
                return;
            }

            if (data.bid == 7)
            {
                HeroValue hero = data.ToValueByBID() as HeroValue;
                HeroPopup.Show(hero, "Back", null, HeroPopup.Type.Owner, null, null);
                return;
            }

            if (data.bid == 9)
            {
                DirectPopup.Show(this.mData);
                return;
            }
        }
    }
}
