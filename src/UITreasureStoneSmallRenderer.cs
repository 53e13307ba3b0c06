/*
 * Small stone graphic that picks the stone sprite by gem type and the shine sprite by quality,
 * using the gem config for item_id.
 */
using UnityEngine;

public class UITreasureStoneSmallRenderer : UIItemRenderer
{
    private UISprite mStone;
    private UISprite mShine;

    public UITreasureStoneSmallRenderer():base()
    {

    }

    protected override void Start()
    {
        mStone = UnityHelper.GetSprite(transform, "Stone");
        mShine = UnityHelper.GetSprite(transform, "Shine");
        base.Start();
    }

    protected override void CommitData()
    {
        TreasureStoneValue value = mData as TreasureStoneValue;
        if(value != null)
        {
            XmlItemTreasureGem xml = XmlModel.Get<XmlItemTreasureGem>(value.item_id);
            // When the config is missing, the sprites keep their previous names.
            if (xml == null) { return; }
            mStone.spriteName = "stone_"+xml.type;
            mShine.spriteName = "stone_shine_" + xml.quality;
        }
    }
}
