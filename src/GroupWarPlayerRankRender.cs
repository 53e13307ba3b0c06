/// <summary>
/// Row of the guild war's player ranking (GroupWarRank); mData is a GroupWarPlayerRankValue.
/// </summary>
public class GroupWarPlayerRankRender : UIItemRenderer
{
    private UILabel mRank;
    private UILabel mName;
    private UILabel mFamily;
    private UILabel mWin;

    protected override void Start()
    {
        mRank = UnityHelper.GetLabel(transform, "Rank");
        mName = UnityHelper.GetLabel(transform, "Name");
        mFamily = UnityHelper.GetLabel(transform, "Family");
        mWin = UnityHelper.GetLabel(transform, "Win");
        base.Start();
    }

    protected override void CommitData()
    {
        // Data that is null or of another type leaves all four labels with the text they last
        // held.
        GroupWarPlayerRankValue value = mData as GroupWarPlayerRankValue;
        if (value != null)
        {
            // The number shown is order_num, not the row's index in the list.
            mRank.text = value.order_num.ToString();
            mName.text = value.nickname;
            mFamily.text = value.family_name;
            // win is shown as a bare number; no suffix or label is added to it.
            mWin.text = value.win.ToString();
        }
    }
}
