/// <summary>
/// Draws one GroupWarSigninfoValue row: Start finds the pattern renderer and the three labels, and
/// CommitData shows the pattern, the platform id wrapped in square brackets, the family name and
/// the order number, while data of any other type makes the as cast yield null and leaves the row
/// unchanged.
/// </summary>
public class UIGroupWarStrongholdSignRender : UIItemRenderer
{
	private UIPatternItemRenderer mPattern;
	
	private UILabel mName;
	private UILabel mServer;
	private UILabel mRank;
	
	protected override void Start()
	{
		mPattern = UnityHelper.Get<UIPatternItemRenderer>(transform, "PatternItemRenderer");
		mName = UnityHelper.GetLabel(transform, "Name");
		mServer = UnityHelper.GetLabel(transform, "Server");
		mRank = UnityHelper.GetLabel(transform, "Rank");
		
		base.Start();
	}
	
	protected override void CommitData()
	{
		GroupWarSigninfoValue value = mData as GroupWarSigninfoValue;
		
		if (value != null)
		{
			mPattern.Data = value.pattern;
			// For example, a platform id of s1 is shown as [s1].
			mServer.text = "[" + value.platformid + "]";
			mName.text = value.family_name;
			mRank.text = value.order_num.ToString();
		}
	}
	
}
