/// <summary>
/// One stamina gift from a friend (FriendEnduraceValue): who sent it; the receive button raises
/// "Receive_endurance" with the gift's tid.
/// </summary>
public class ReceiveEndeItemRenderer : UIItemRenderer
{
    private UILabel mLevel;
    private UILabel mNickname;
    private UILabel mAbility;

    protected override void Start()
    {
        mLevel = UnityHelper.GetLabel(transform, "Level");
        mNickname = UnityHelper.GetLabel(transform, "Nickname");
        mAbility = UnityHelper.GetLabel(transform, "Ability");
        EventDelegate.Add(UnityHelper.GetButton(transform, "ReceiveBtn").onClick, OnReceive);
        base.Start();
    }

    protected override void CommitData()
    {
        FriendEnduraceValue value = mData as FriendEnduraceValue;
        mLevel.text = value.level.ToString();
        mNickname.text = value.nickname;
        mAbility.text = value.btscore.ToString();
    }

    private void OnReceive()
    {
        AudioManager.PlayButtonSound();
        eventHandler("Receive_endurance", (mData as FriendEnduraceValue).tid);
    }
}
