/*
 * Defines integer chat channel codes and string event keys for sending, receiving, name clicks and
 * private chat.
 */
using UnityEngine;

#region 类
/// <summary>
/// 聊天频道类型
/// </summary>
public class ChatChannelType
{
    /// <summary>
    /// Channel codes run from 0 to 8 in steps of one, each distinct.
    /// </summary>
    public const int WORLD = 0;
    public const int BROADCAST = 1;
    public const int FAMILY = 2;
    public const int PRIVATE = 3;
    public const int ROOM = 4;
    public const int NOTICE = 5;
    public const int ALERT = 6;
    public const int F_ALERT = 7;
    public const int Popup = 8;
}

/// <summary>
/// Event keys are strings, separate from the integer channel codes above.
/// </summary>
public class ChatEventType
{
    /// <summary>
    /// 聊天内容发送成功
    /// </summary>
    public const string SEND_SUCCEED = "SendSucceed";

    /// <summary>
    /// 聊天内容接收成功
    /// </summary>
    public const string RECV_SUCCEED = "RecvSucceed";

    /// <summary>
    /// 点击名称
    /// </summary>
    public const string CLICK_NAME = "ClickName";

    /// <summary>
    /// 显示私聊
    /// </summary>
    public const string SHOW_PRIVATE = "ShowPrivate";
}
#endregion
