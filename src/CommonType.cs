/// <summary>
/// Socket cmds under SocketCmdId.COMMON.
/// </summary>
public enum CommonType
{
    RankChange = 1,
}
