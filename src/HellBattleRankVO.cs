/// <summary>
/// Holds one row's user_id, order_num, level, hero_id, nickname, fname, floor and total_day.
/// </summary>
public class HellBattleRankVO
{
    public int user_id;
    public int order_num;
    public int level;
    public int hero_id;
    public string nickname;
    public string fname;
    public int floor;
    public int total_day;
}
