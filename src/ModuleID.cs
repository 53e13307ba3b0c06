namespace Welrovo.Util
{
    /// <summary>
    /// Socket dests of ExploreModel (free dests).
    /// </summary>
    public enum ModuleID
    {
        EXPLORE = 15,
        EXPLORE_SHOP = 19,
    }
}
