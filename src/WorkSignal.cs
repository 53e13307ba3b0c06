namespace Wp
{
    /// <summary>
    /// Socket cmds under SocketType.WORK.
    /// </summary>
    public enum WorkSignal
    {
        SevenDayInfoRequest = 1,
    }
}
