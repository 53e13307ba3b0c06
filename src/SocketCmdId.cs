/// <summary>
/// Socket dests of ArenaModel: ARENA is the dest of the arena fight (BattleModel 14,6); COMMON a free dest.
/// </summary>
public static class SocketCmdId
{
    public const int COMMON = 12;
    public const int ARENA = 14;
}
