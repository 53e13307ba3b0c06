using UnityEngine;

/// <summary>
/// 好友
/// </summary>
public class FriendEventType
{
    /// <summary>
    /// 请求好友列表数据成功
    /// </summary>
    public const string SET_FRIEND_LIST = "Check_online_user_succ";

    /// <summary>
    /// 打开好友窗口
    /// </summary>
    public const string FRIENDS = "Friends";

    /// <summary>
    /// 请求送耐力
    /// </summary>
    public const string FRIENDS_SEND = "Friends_send";
    /// <summary>
    /// 送耐力
    /// </summary>
    public const string SEND_ENDURACE = "Send_endurace";
    /// <summary>
    /// 送耐力后台返回数据
    /// </summary>
    public const string SEND_ENDURACE_SUCC = "Send_endurace_succ";
    /// <summary>
    /// 请求交流
    /// </summary>
    public const string INTERFLOW = "Interflow";
    /// <summary>
    /// 打开留言窗口
    /// </summary>
    public const string LEAVE_A_MESSAGE = "Leave_a_message";
    /// <summary>
    /// 请求学习
    /// </summary>
    public const string LEARN = "Learn";
    /// <summary>
    /// 查看信息
    /// </summary>
    public const string VIEW_INFORMATION = "View_information";
    /// <summary>
    /// 请求删除好友
    /// </summary>
    public const string REMOVE_FRIEND = "Remove_friend";
    /// <summary>
    /// 请求返送耐力
    /// </summary>
    public const string RETURNS = "Returns";
    /// <summary>
    /// 好友删除成功
    /// </summary>
    public const string REMOVE_FRIEND_SUCC = "Remove_friend_succ";

    /// <summary>
    /// 显示好友回复面板
    /// </summary>
    public const string SHOW_FRIENDS_REPLY = "Show_friends_reply";

    /// <summary>
    /// 子菜单中显示消息是否显示（好友）
    /// </summary>
    public const string SHOW_FRIENDS = "Show_friends";

    /// <summary>
    /// 接收好友耐力值
    /// </summary>
    public const string RECEIVE_ENDURANCE = "Receive_endurance";
    /// <summary>
    /// 一键收取耐力值
    /// </summary>
    public const string RECEIVE_ALL_ENDURANCE = "Receive_all_endurance";

    /// <summary>
    /// Requests more friends for the list; it has no doc comment.
    /// </summary>
    public const string MORE_FRIEND = "More_friend";
}
