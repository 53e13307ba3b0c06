/// <summary>
/// One of the four collection entries of another player's formation (type 1 to 4, set by the
/// popup). Data is the CheckFormationCollectionValue; the entry is open once the player's level
/// reaches the level of its XmlOpenConditions row "Collection&lt;type&gt;".
/// </summary>
public class UICollectionDetailItemRenderer : UIItemRenderer
{
    public int type;

    private UILabel mName;
    private UnityEngine.GameObject mLock;

    protected override void Start()
    {
        mName = UnityHelper.GetLabel(transform, "Name");
        mLock = UnityHelper.GetObject(transform, "Lock");
        base.Start();
    }

    protected override void CommitData()
    {
        CheckFormationCollectionValue value = mData as CheckFormationCollectionValue;
        if (value == null)
        {
            return;
        }
        XmlOpenConditions condition = XmlModel.Get<XmlOpenConditions>("Collection" + type);
        mName.text = condition != null ? condition.name : string.Empty;
        mLock.SetActive(condition != null && value.userLevel < condition.open_point);
    }
}
