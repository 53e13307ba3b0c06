/// <summary>
/// 聚宝盆表
/// </summary>
public class XmlWealth 
{
    public int id;
    public string name;
    public int map;
    public int dungeon_type;
    public int team_num;
    public int cost_energy;
    public int general_soul;
    public int coins;
    /// <summary>
    /// mission_rewards and army_show are strings, and the other fields are ints.
    /// </summary>
    public string mission_rewards;
    public string army_show;
}
