/// <summary>
/// One award line of a fighting battle.
/// </summary>
public class FightingBattleAwardVO
{
    public int type;
    public int num;
}
