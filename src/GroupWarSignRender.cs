/// <summary>
/// Row of the guilds signed up for the war (GroupWarSignList); mData is a GroupWarSignValue.
/// </summary>
public class GroupWarSignRender : UIItemRenderer
{
    private UILabel mName;
    private UILabel mLevel;

    protected override void Start()
    {
        mName = UnityHelper.GetLabel(transform, "Name");
        mLevel = UnityHelper.GetLabel(transform, "Level");
        base.Start();
    }

    protected override void CommitData()
    {
        GroupWarSignValue value = mData as GroupWarSignValue;
        if (value != null)
        {
            mName.text = value.fn;
            mLevel.text = "Lv." + value.level;
        }
    }
}
