/// <summary>
/// One row of the combat power ranking: place, player and the hero shown.
/// </summary>
public class AbilityRankValue
{
    public int order;
    public string name;
    public int cuser_id;
    public int hero_id;
    public int level;
    public long battle_num;
}
