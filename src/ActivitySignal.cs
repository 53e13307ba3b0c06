namespace Wp
{
    /// <summary>
    /// Socket cmds under SocketType.ACTIVITY (24). SevenDayExRequest, LevelAwardsRequest, VipShoppingInfoRequest and
    /// GetCityBossInfo are the commands of ServiceGiftModel (24,5), LevelGiftModel (24,9), ServiceGiftModel (24,27) and
    /// CityBossModel (24,34): CityModel reads the same reply fields. SignInRequest is SignModel's sign-in info
    /// (SocketAction.SERVICE_SIGN_GIFT_INFO). The monster commands are not written elsewhere and use free cmds.
    /// </summary>
    public enum ActivitySignal
    {
        SignInRequest = 3,
        SevenDayExRequest = 5,
        LevelAwardsRequest = 9,
        GetEvocationMonster = 13,
        KillEvocationMonster = 14,
        VipShoppingInfoRequest = 27,
        GetCityBossInfo = 34,
    }
}
