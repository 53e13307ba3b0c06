/// <summary>
/// Plain data record pairing a stone level and stone id with a gem reward.
/// </summary>
public class TreasureGambleRewardValue
{
    public int stoneLevel;
    public XmlGemReward xmlGemReward;

    public int stoneId;
}
