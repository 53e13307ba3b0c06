using UnityEngine;

/// <summary>
/// One row of "my friends" (MyFriendValue): level, name, power, online state and the give-stamina
/// button (status 1 = stamina can still be sent today). A tap on the row raises "Interflow" with
/// the friend. The last row of a full page (user_id -1) is the "more friends" row instead and
/// raises "More_friend".
/// </summary>
public class MyFriendItemRenderer : UIItemRenderer
{
    private GameObject mInfo;
    private GameObject mMore;
    private UILabel mLevel;
    private UILabel mNickname;
    private UILabel mAbility;
    private UILabel mOnline;
    private UIButton mSendBtn;

    protected override void Start()
    {
        mInfo = UnityHelper.GetObject(transform, "Info");
        mMore = UnityHelper.GetObject(transform, "More");
        mLevel = UnityHelper.GetLabel(mInfo, "Level");
        mNickname = UnityHelper.GetLabel(mInfo, "Nickname");
        mAbility = UnityHelper.GetLabel(mInfo, "Ability");
        mOnline = UnityHelper.GetLabel(mInfo, "Online");
        mSendBtn = UnityHelper.GetButton(mInfo, "SendBtn");
        EventDelegate.Add(UnityHelper.GetButton(mInfo, "Background").onClick, OnInterflow);
        EventDelegate.Add(mSendBtn.onClick, OnSend);
        EventDelegate.Add(mMore.GetComponent<UIButton>().onClick, OnMore);
        base.Start();
    }

    protected override void CommitData()
    {
        MyFriendValue value = mData as MyFriendValue;
        bool more = value.user_id == -1;
        mInfo.SetActive(!more);
        mMore.SetActive(more);
        if (more)
        {
            return;
        }
        mLevel.text = value.level.ToString();
        mNickname.text = value.nickname;
        mAbility.text = value.btscore.ToString();
        mOnline.text = value.onls == 1 ? "[00ff00]在線[-]" : "[999999]離線[-]";
        mSendBtn.isEnabled = value.status == 1;
    }

    private void OnInterflow()
    {
        AudioManager.PlayButtonSound();
        eventHandler("Interflow", mData);
    }

    private void OnSend()
    {
        AudioManager.PlayButtonSound();
        ASObject obj = new ASObject();
        obj["user_id"] = (mData as MyFriendValue).user_id;
        eventHandler("Send_endurace", obj);
    }

    private void OnMore()
    {
        AudioManager.PlayButtonSound();
        eventHandler("More_friend", null);
    }
}
