using System.Collections.Generic;

/// <summary>
/// Chat state shared by the screens that open the "Chat" module: the channel to open on, the
/// private-chat target, and the messages received per channel (push 47,1).
/// </summary>
public class ChatModel : Model
{
    /// <summary>
    /// Messages kept per channel; older ones are dropped.
    /// </summary>
    private const int MAX_MESSAGES = 50;

    private SocketManager mSocketManager;
    private Dictionary<int, List<ChatMessageValue>> mMessages = new Dictionary<int, List<ChatMessageValue>>();
    private int mDefaultChannel;
    private string mTargetName;
    private bool mIsTreasureMap;

    public ChatModel()
    {
        mSocketManager = SocketManager.GetInstance();
        mSocketManager.RegisterCallback(47, 1, OnRecvMessage, false);
    }

    private void OnRecvMessage(ASObject response, ASObject request)
    {
        ChatMessageValue value = ObjectHelper.Get<ChatMessageValue>(response);
        List<ChatMessageValue> list = GetMessages(value.channelId);
        list.Add(value);
        if (list.Count > MAX_MESSAGES)
        {
            list.RemoveAt(0);
        }
        NotifyAnObserver(ChatEventType.RECV_SUCCEED, value);
    }

    /// <summary>
    /// The messages of a channel (ChatChannelType), oldest first; never null.
    /// </summary>
    public List<ChatMessageValue> GetMessages(int channel)
    {
        List<ChatMessageValue> list;
        if (!mMessages.TryGetValue(channel, out list))
        {
            list = new List<ChatMessageValue>();
            mMessages[channel] = list;
        }
        return list;
    }

    public int DefaultChannel
    {
        get { return mDefaultChannel; }
        set { mDefaultChannel = value; }
    }

    public string TargetName
    {
        get { return mTargetName; }
        set { mTargetName = value; }
    }

    /// <summary>
    /// True when the chat is opened by a treasure-map team captain.
    /// </summary>
    public bool IsTreasureMap
    {
        get { return mIsTreasureMap; }
        set { mIsTreasureMap = value; }
    }
}
