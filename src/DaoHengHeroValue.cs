/// <summary>
/// Holds a hero_id with race, quality, daoheng_lv, now_exp and need_exp, baoji and is_bj, activate,
/// is_on, buff, need_num and sliver.
/// </summary>
public class DaoHengHeroValue
{
    public int hero_id;
    public int race;
    public int quality;
    public int daoheng_lv;
    public int is_have;
    public int now_exp;
    public int need_exp;
    public string baoji;
    public int is_bj;
    public int activate;
    public int is_on;
    public string buff;
    public int need_num;
    public int sliver;
}
