using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Chat of the guild war. Opening it asks for the messages ("GetChatListSucceed", pushed again when
/// someone speaks); they are shown one per line as "[family] name: text". Send posts the input
/// (each message costs ChatCost gold); Close destroys the popup and calls OnClose.
/// </summary>
public class GroupWarChat : UIScriptBehaviour
{
    public VoidEventHandler OnClose;

    private GroupWarModel mModel;
    private UILabel mMessages;
    private UIInput mInput;
    private UILabel mCost;

    protected override void Start()
    {
        mMessages = UnityHelper.GetLabel(transform, "Popup/Messages");
        mInput = UnityHelper.Get<UIInput>(transform, "Popup/Input");
        mCost = UnityHelper.GetLabel(transform, "Popup/Cost");
        EventDelegate.Add(UnityHelper.GetButton(transform, "Popup/Send").onClick, OnSend);
        EventDelegate.Add(UnityHelper.GetButton(transform, "Popup/Close").onClick, OnClickClose);
        mModel = ModelManager.GetModel<GroupWarModel>();
        mModel.AddObserver("GetChatListSucceed", OnChatList);
        mModel.DoOpenChat();
        base.Start();
    }

    void OnDestroy()
    {
        if (mModel != null)
        {
            mModel.RemoveObserver("GetChatListSucceed", OnChatList);
        }
    }

    private void OnChatList(object data)
    {
        mData = data;
        InvalidNow();
    }

    protected override void CommitData()
    {
        List<GroupWarChatMessageValue> messages = mData as List<GroupWarChatMessageValue>;
        if (messages == null)
        {
            return;
        }
        string text = string.Empty;
        for (int i = 0; i < messages.Count; i++)
        {
            text += "[00ff00][" + messages[i].family_name + "][-] " + messages[i].nickname + ": " + messages[i].msg + "\n";
        }
        mMessages.text = text;
        mCost.text = mModel.ChatCost.ToString();
    }

    private void OnSend()
    {
        AudioManager.PlayButtonSound();
        if (string.IsNullOrEmpty(mInput.value))
        {
            return;
        }
        mModel.DoSendChat(mInput.value);
        mInput.value = string.Empty;
    }

    private void OnClickClose()
    {
        AudioManager.PlayButtonSound();
        if (OnClose != null)
        {
            OnClose();
        }
        Destroy(gameObject);
    }
}
