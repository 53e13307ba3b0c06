namespace LuaInterface
{
    /// <summary>
    /// Socket cmds under the SocketBlock dests. TEAR_PACKAGE_HERO is the shop list CityModel also requests (ShopSignal.InitShopRequest)
    /// and SERVICE_SIGN_GIFT_INFO the sign-in info it requests (ActivitySignal.SignInRequest); the others are free cmds of
    /// their dest.
    /// </summary>
    public enum SocketAction
    {
        TEAR_PACKAGE_HERO = 1,
        DO_HERO_TEAR = 2,
        SERVICE_SIGN_GIFT_INFO = 3,
        SERVICE_SIGN_AWARD = 4,
        GET_GOODS_FOR_MALL = 8,
        DO_BUY_ITEM = 9,
        QQ_PHONE_RECHARGE = 10,
        WX_PHONE_RECHARGE = 11,
        APP_PHONE_RECHARGE = 12,
        GET_VIP_INFO = 23,
        GET_VIP_SHOP = 24,
        BUY_VIP_SHOP = 25,
        RECHARGE_PROMPT = 130,
    }
}
