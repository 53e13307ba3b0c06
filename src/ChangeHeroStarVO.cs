/// <summary>
/// Holds three integers, starGetRewardStateAndId, hasNum and starId, with no behaviour.
/// </summary>
public class ChangeHeroStarVO
{
    public int starGetRewardStateAndId;
    public int hasNum;
    public int starId;
}
