/// <summary>
/// Row of the guild war's guild ranking (GroupWarRank); mData is a GroupWarFamilyRankValue.
/// </summary>
public class GroupWarFamilyRankRender : UIItemRenderer
{
    private UILabel mRank;
    private UILabel mName;
    private UILabel mScore;

    protected override void Start()
    {
        mRank = UnityHelper.GetLabel(transform, "Rank");
        mName = UnityHelper.GetLabel(transform, "Name");
        mScore = UnityHelper.GetLabel(transform, "Score");
        base.Start();
    }

    protected override void CommitData()
    {
        // Data that is null or not a GroupWarFamilyRankValue is skipped, and the row keeps the
        // text it last showed.
        GroupWarFamilyRankValue value = mData as GroupWarFamilyRankValue;
        if (value != null)
        {
            // The rank comes from order_num, not from the row's place in the list, so the list
            // order does not change the number shown.
            mRank.text = value.order_num.ToString();
            mName.text = value.family_name;
            mScore.text = value.score.ToString();
        }
    }
}
