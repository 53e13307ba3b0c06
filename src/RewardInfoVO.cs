/// <summary>
/// Holds three FubenRewardVO arrays: rewardinfo, spoils and luckyinfo.
/// </summary>
public class RewardInfoVO
{
    public FubenRewardVO[] rewardinfo;
    public FubenRewardVO[] spoils;
    public FubenRewardVO[] luckyinfo;

    public RewardInfoVO()
    {
    }
}
