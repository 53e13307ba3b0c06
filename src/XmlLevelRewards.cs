/// <summary>
/// Pairs an integer need_level with a level_rewards string under an id.
/// </summary>
public class XmlLevelRewards 
{
    public int id;
    public int need_level;
    public string level_rewards;
}
