namespace Welrovo.Util
{
    /// <summary>
    /// XmlExploreShop.purchase_type of the rows that sell a stone (1 is a plain item, 2 "fixed").
    /// </summary>
    public enum ExploreShopType
    {
        STONE = 2,
    }
}
