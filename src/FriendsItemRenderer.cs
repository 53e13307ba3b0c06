/// <summary>
/// One recommended or searched player (FriendsValue): level, name, power, online state; the add
/// button raises "Friends" with the player's id.
/// </summary>
public class FriendsItemRenderer : UIItemRenderer
{
    private UILabel mLevel;
    private UILabel mNickname;
    private UILabel mAbility;
    private UILabel mOnline;

    protected override void Start()
    {
        mLevel = UnityHelper.GetLabel(transform, "Level");
        mNickname = UnityHelper.GetLabel(transform, "Nickname");
        mAbility = UnityHelper.GetLabel(transform, "Ability");
        mOnline = UnityHelper.GetLabel(transform, "Online");
        EventDelegate.Add(UnityHelper.GetButton(transform, "AddBtn").onClick, OnAdd);
        base.Start();
    }

    protected override void CommitData()
    {
        FriendsValue value = mData as FriendsValue;
        mLevel.text = value.level.ToString();
        mNickname.text = value.nickname;
        mAbility.text = value.btscore.ToString();
        mOnline.text = value.onls == 1 ? "[00ff00]在線[-]" : "[999999]離線[-]";
    }

    private void OnAdd()
    {
        AudioManager.PlayButtonSound();
        eventHandler("Friends", (mData as FriendsValue).user_id);
    }
}
