namespace WPFramework
{
    /// <summary>
    /// Module names opened by ModuleManager.Show.
    /// </summary>
    public static class ModuleName
    {
        public const string SHOP = "Shop";
        public const string SNATCH_TREASURE = "SnatchTreasure";
    }
}
