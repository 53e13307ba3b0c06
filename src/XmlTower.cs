/// <summary>
/// Keyed by tower_floor rather than id; the army, level and reward fields are strings, while
/// cover_npc, special, special_1, recommend, lv_limit and special_cli are ints.
/// </summary>
public class XmlTower 
{
    public  int  tower_floor;
    public  int  cover_npc;
    public  string  use_bg;
    public  string  tower_name;
    public  string  victory_judge_desc;
    public  string  tower_army;
    public  string  army_level;
    public  string  base_rewards;
    public  int  special;
    public  string  special_rewards;
    public int special_1;
    public  string  bg_show;
    public int recommend;
    public int lv_limit;
    public int special_cli;

    /// <summary>
    /// 奖励全部展示
    /// </summary>
    public string display_reward;
}
