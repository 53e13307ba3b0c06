/// <summary>
/// Keyed by ranking, with reward items for the current ranking and for next_ranking.
/// </summary>
public class XmlRankingDrops
{
    public int ranking;
    public int rewards_level;
    public string rewards_item;
    public int next_ranking;
    public string next_rewards_item;
}
