namespace Welrovo.Util
{
    /// <summary>
    /// Socket cmds under ModuleID.EXPLORE_SHOP.
    /// </summary>
    public enum ExploreShopMethod
    {
        OPEN = 1,
        EXCHANGE = 2,
        REFRESH = 3,
    }
}
