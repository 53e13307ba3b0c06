namespace Wp
{
    /// <summary>
    /// Socket cmds under SocketType.SHOP (22). MysteryShopInfoRequest is SecretStoreModel's open (22,5); InitShopRequest is
    /// ShopModel's shop list (SocketAction.TEAR_PACKAGE_HERO): both replies carry the same fields.
    /// </summary>
    public enum ShopSignal
    {
        InitShopRequest = 1,
        MysteryShopInfoRequest = 5,
    }
}
