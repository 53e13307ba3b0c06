/// <summary>
/// Row of GroupWarRankRewardReview; mData is an XmlGvGPerson: the ranks it covers (info) and its
/// rank_reward items ("bid,id,num" groups joined by '|') as item tiles.
/// </summary>
public class GroupWarRankRewardRender : UIItemRenderer
{
    protected UILabel mInfo;
    protected UIListLayout mRewards;

    protected override void Start()
    {
        mInfo = UnityHelper.GetLabel(transform, "Info");
        mRewards = UnityHelper.Get<UIListLayout>(transform, "Rewards");
        mRewards.ItemRenderer = AssetManager.LoadAtModule("GoodsItemRenderer", "Controls");
        base.Start();
    }

    protected override void CommitData()
    {
        XmlGvGPerson value = mData as XmlGvGPerson;
        if (value != null)
        {
            mInfo.text = value.info;
            mRewards.DataProvider = GetRewards(value.rank_reward);
        }
    }

    /// <summary>
    /// The item values of a reward string such as "6,11001,5|6,12061,10"; an empty string gives none.
    /// </summary>
    public static ListCollection GetRewards(string reward)
    {
        ListCollection items = new ListCollection();
        if (!string.IsNullOrEmpty(reward))
        {
            foreach (string group in reward.Split('|'))
            {
                string[] r = group.Split(',');
                ResourceValue resource = new ResourceValue() { bid = int.Parse(r[0]), id = int.Parse(r[1]), num = int.Parse(r[2]) };
                items.Add(resource.ToValueByBID());
            }
        }
        return items;
    }
}
