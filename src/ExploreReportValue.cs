/// <summary>
/// Describes one report, with ak_ fields for one side and df_ fields for the other, plus btime,
/// win, battle_key and battle_type.
/// </summary>
public class ExploreReportValue
{
    public int etype;
    public int ak_user_id;
    public int ak_hero_id;
    public string ak_name;
    public string ak_fn_name;
    public int btime;
    public int df_user_id;
    public int df_hero_id;
    public string df_name;
    public string df_fn_name;
    public int win;
    public string battle_key;
    public string battle_type;
}
