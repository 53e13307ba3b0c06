/// <summary>
/// Pairs an XmlExploreShop entry with a StoneValue.
/// </summary>
public class ExploreShopValue
{
    public XmlExploreShop xml;
    public StoneValue stone;
}
