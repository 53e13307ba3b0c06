using System.Collections.Generic;

/// <summary>
/// Diamond battle info reply: time left (0 once over), whether it is cross-server and the drivers.
/// </summary>
public class DiamondBattleInfoValue
{
    public int ctime;
    public int is_cross;
    public List<DiamondBattleRankVal> driver_list;
}
