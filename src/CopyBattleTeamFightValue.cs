/// <summary>
/// Mirrors a BattleTeamRoundValue plus a round index. Copy shares the source's userinfo array
/// rather than duplicating it, and leaves index unchanged.
/// </summary>
public class CopyBattleTeamFightValue
{
    public BattleTeamUserValue[] userinfo ;//双方玩家信息
    public string battleKey ;//战报唯一标志
    public int winSide ;//获胜方         
    public int index ;//本回合的Index  

    public void Copy(BattleTeamRoundValue val)
    {
        userinfo = val.userinfo;
        battleKey = val.battleKey;
        winSide = val.winSide;
    }
}
