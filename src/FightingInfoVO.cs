/// <summary>
/// Holds akinfo and dfinfo sides, ttime, win, a FightingBattleVO array, tact and auto.
/// </summary>
public class FightingInfoVO
{
    public FightingObjectinfoVO akinfo;
    public FightingObjectinfoVO dfinfo;
    public int ttime;
    public int win;
    public FightingBattleVO[] battle;
    public int tact;
    public int auto;
}
