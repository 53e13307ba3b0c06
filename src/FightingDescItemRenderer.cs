/// <summary>
/// One opening-server battle report of today's fight (row of FightingTodayDescWin): its title and message.
/// </summary>
public class FightingDescItemRenderer : UIItemRenderer
{
    private UILabel mTitle;
    private UILabel mMessage;

    protected override void Start()
    {
        mTitle = UnityHelper.GetLabel(transform, "Title");
        mMessage = UnityHelper.GetLabel(transform, "Message");
        base.Start();
    }

    protected override void CommitData()
    {
        FightingMailInfoVO data = mData as FightingMailInfoVO;
        if (data != null)
        {
            mTitle.text = data.title;
            mMessage.text = data.message;
        }
    }
}
