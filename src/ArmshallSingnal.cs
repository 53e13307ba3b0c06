namespace Wp
{
    /// <summary>
    /// Socket cmds under SocketType.ARMSHALL (31): the tactics info whose reply GlobalModel handles (31,1).
    /// </summary>
    public enum ArmshallSingnal
    {
        TacticsInfo = 1,
    }
}
