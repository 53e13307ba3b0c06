/// <summary>
/// Goods cell of the diamond battle store. The store sells HellStoreItemValue rows priced in the
/// XmlHellShop table, so the hell store cell draws it and raises the buy event unchanged.
/// </summary>
public class DiamondBattleStoreItemRenderer : UIHellStoreItemRenderer
{
}
