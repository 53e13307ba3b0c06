/// <summary>
/// Holds one row's order, nickname, hero_id, level, floor, type, battle_num, cuser_id and huid.
/// </summary>
public class TowerOrderVO
{
    public int order;
    public string nickname;
    public int hero_id;
    public int level;
    public int floor;
    public int type;
    public int battle_num;
    public int cuser_id;
    public string huid;
}
