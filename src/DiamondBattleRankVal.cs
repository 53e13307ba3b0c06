/// <summary>
/// One player in the diamond battle ranking or driver list; rank is set by the model from the list order.
/// </summary>
public class DiamondBattleRankVal
{
    public int rank;
    public string nickname;
    public string headid;
    public string serverid;
    public string familyName;
    public string pattern;
    public float delay;
    public int goldNum;
}
