using System.Collections.Generic;

/// <summary>
/// Diamond battle ranking reply with the own place.
/// </summary>
public class DiamondBattleRankInfoValue
{
    public List<DiamondBattleRankVal> rankList;
    public int order_num;
}
