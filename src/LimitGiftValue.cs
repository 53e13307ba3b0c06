/// <summary>
/// Pairs a rank with an array of LimitRewardValue awards.
/// </summary>
public class LimitGiftValue
{
    public int rank;
    public LimitRewardValue[] awardVO;
}
