/// <summary>
/// Holds one row of order, name, hero_id, level, star, type, battle_num, max_fuben_id, cuser_id,
/// huid and family_name.
/// </summary>
public class FubenOrderListVO
{
    public int order;
    public string name;
    public int hero_id;
    public int level;
    public int star;
    public int type;
    public int battle_num;
    public int max_fuben_id;
    public int cuser_id;
    public string huid;
    public string family_name;
}
