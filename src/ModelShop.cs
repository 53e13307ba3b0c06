namespace WPFramework
{
    /// <summary>
    /// ShopModel.ShowType values: ShopController opens the goods tab for "1" and the recruit tab (where tickets are
    /// spent) for any other value.
    /// </summary>
    public static class ModelShop
    {
        public const string TICKET = "0";
        public const string GOODS = "1";
    }
}
