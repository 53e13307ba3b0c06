/// <summary>
/// Row of GroupWarRewardReview; mData is an XmlGvGBattle: the contest (info) and its battle_reward
/// items as item tiles.
/// </summary>
public class GroupWarRewardReviewRender : UIItemRenderer
{
    private UILabel mInfo;
    private UIListLayout mRewards;

    protected override void Start()
    {
        mInfo = UnityHelper.GetLabel(transform, "Info");
        mRewards = UnityHelper.Get<UIListLayout>(transform, "Rewards");
        mRewards.ItemRenderer = AssetManager.LoadAtModule("GoodsItemRenderer", "Controls");
        base.Start();
    }

    protected override void CommitData()
    {
        XmlGvGBattle value = mData as XmlGvGBattle;
        if (value != null)
        {
            mInfo.text = value.info;
            mRewards.DataProvider = GroupWarRankRewardRender.GetRewards(value.battle_reward);
        }
    }
}
