/// <summary>
/// Goods cell of the diamond battle store. The store sells HellStoreItemValue rows priced in the
/// XmlHellShop table, so the hell store cell draws it and raises the buy event; a price in red
/// diamonds (6,12113) shows the red diamond's icon.
/// </summary>
public class DiamondBattleStoreItemRenderer : UIHellStoreItemRenderer
{
    protected override void CommitData()
    {
        base.CommitData();
        HellStoreItemValue item = (HellStoreItemValue)mData;
        if (item != null && XmlModel.Get<XmlHellShop>(item.sid).spend_type == "6,12113")
        {
            spriteTypeIcon.spriteName = XmlModel.Get<XmlItemDirect>(12113).head_icon;
        }
    }
}
