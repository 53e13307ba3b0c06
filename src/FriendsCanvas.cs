using UnityEngine;

/// <summary>
/// Message box of the friend screen. Type "Show_friends": Data is the id of a player to befriend,
/// Send raises "Friends_send" with the friend request {suser_id, content}. Type
/// "Show_friends_reply": Data is the MyFriendValue written to, Send raises "Send_new_mail" with the
/// mail {suser_id, content}. The input starts with a greeting; Close hides the box.
/// </summary>
public class FriendsCanvas : UIItemRenderer
{
    public string Type;

    private UILabel mTitle;
    private UIInput mInput;

    protected override void Start()
    {
        mTitle = UnityHelper.GetLabel(transform, "Title");
        mInput = UnityHelper.Get<UIInput>(transform, "Input");
        EventDelegate.Add(UnityHelper.GetButton(transform, "SendBtn").onClick, OnSend);
        EventDelegate.Add(UnityHelper.GetButton(transform, "CloseBtn").onClick, OnClose);
        base.Start();
    }

    protected override void CommitData()
    {
        if (Type == "Show_friends_reply")
        {
            mTitle.text = "留言給 " + (mData as MyFriendValue).nickname;
            mInput.value = string.Empty;
        }
        else
        {
            mTitle.text = "加為好友";
            mInput.value = "我對你一見如故，請加我好友吧！";
        }
    }

    private void OnSend()
    {
        AudioManager.PlayButtonSound();
        ASObject message = new ASObject();
        message["content"] = mInput.value;
        if (Type == "Show_friends_reply")
        {
            message["suser_id"] = (mData as MyFriendValue).user_id;
            eventHandler("Send_new_mail", message);
        }
        else
        {
            message["suser_id"] = (int)mData;
            eventHandler("Friends_send", message);
        }
        gameObject.SetActive(false);
    }

    private void OnClose()
    {
        AudioManager.PlayButtonSound();
        gameObject.SetActive(false);
    }
}
