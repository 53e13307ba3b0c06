namespace Wp
{
    /// <summary>
    /// Socket cmds under SocketType.WORK: the seven-day lists (SevenDayModel, CityModel's red dot) and their claim.
    /// </summary>
    public enum WorkSignal
    {
        SevenDayInfoRequest = 1,
        SevenDayRewardRequest = 2,
    }
}
