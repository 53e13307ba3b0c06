/// <summary>
/// Holds rank1, rank2, a reward string and a chenghao value.
/// </summary>
public class HeroRankRankRewardItemValue
{
    public int rank1;
    public int rank2;
    public string reward;
    public int chenghao;
}
