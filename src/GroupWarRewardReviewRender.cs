/// <summary>
/// Row of GroupWarRewardReview; mData is an XmlGvGBattle: the contest (info) and its battle_reward
/// items as item tiles, laid out as the rank reward rows.
/// </summary>
public class GroupWarRewardReviewRender : GroupWarRankRewardRender
{
    protected override void CommitData()
    {
        XmlGvGBattle value = mData as XmlGvGBattle;
        if (value != null)
        {
            mInfo.text = value.info;
            mRewards.DataProvider = GetRewards(value.battle_reward);
        }
    }
}
