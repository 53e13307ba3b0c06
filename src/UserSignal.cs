namespace Wp
{
    /// <summary>
    /// Socket cmds under SocketType.US.
    /// </summary>
    public enum UserSignal
    {
        InviteNum = 1,
    }
}
