/*
 * Icon cell for a treasure stone. Start binds the color, icon and border sprites and an optional
 * name label, points the icon at the shared TreasureStoneIcon atlas, and listens for clicks on
 * this object. CommitData sets the sprites from the gem config for the stone's item_id, and clicks
 * reach the handler as a "Click" event carrying the stone data.
 */
using UnityEngine;

public class UITreasureStoneIconRenderer : UIItemRenderer
{
    private UISprite mColor;
    private UISprite mIcon;
    private UISprite mBorder;
    private UILabel mName;

    public UITreasureStoneIconRenderer()
        : base()
    {

    }

    protected override void Start()
    {
        mColor = UnityHelper.GetSprite(transform, "Color");
        mIcon = UnityHelper.GetSprite(transform, "Icon");
        mBorder = UnityHelper.GetSprite(transform, "Border");
        // Name is optional in the prefab; when it is absent, mName stays null and CommitData stops
        // after the sprites.
        if (transform.Find("Name") != null)
        {
            mName = UnityHelper.GetLabel(transform, "Name");
        }
        GameObject asset = AssetManager.LoadAtCommon("TreasureStoneIcon");
        UIAtlas atlas = asset.GetComponent<UIAtlas>();
        // Assigning the atlas here lets the xml.icon sprite names set in CommitData resolve
        // against it.
        mIcon.atlas = atlas;
        UIEventListener.Get(this.gameObject).onClick = OnClick;
        base.Start();
    }

    protected override void CommitData()
    {
        TreasureStoneValue value = mData as TreasureStoneValue;

        if (value != null)
        {
            XmlItemTreasureGem xml = XmlModel.Get<XmlItemTreasureGem>(value.item_id);
            if (xml == null) { return; }
            mColor.spriteName = "frame_color_" + 3;//实心宝石颜色部分默认为蓝色
            mIcon.spriteName = xml.icon;
            // The border sprite follows quality, e.g. quality 4 gives gemkuang_4.
            mBorder.spriteName = "gemkuang_" + xml.quality;
            if (mName == null)
            {
                return;
            }
            mName.text = xml.name;
            mName.color = ColorConfig.GetColor(xml.quality + 1);
        }
    }
    private void OnClick(GameObject go)
    {
        if (eventHandler != null)
        {
            eventHandler("Click", mData);
        }
    }
}
