namespace LuaInterface
{
    /// <summary>
    /// Socket dests used by ShopModel and SignModel: the shop dest 22, the activity dest 24, the VIP dest 25, a free dest for
    /// phone top-ups and the server push dest 100.
    /// </summary>
    public enum SocketBlock
    {
        TEAR_PACKAGE_HERO = 22,
        SERVICE_GIFT = 24,
        RECHARGE = 25,
        PHONE_RECHARGE = 32,
        GLOBAL = 100,
    }
}
