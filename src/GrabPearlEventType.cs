using UnityEngine;

/// <summary>
/// These are the pearl-grab message names. "gradon" is spelled that way in the values, and
/// listeners must match it exactly.
/// </summary>
public class GrabPearlEventType
{
    /// <summary>
    /// 获取珍珠信息
    /// </summary>
    public const string GET_GRAB_GRADON_INFO = "Get_grab_gradon_info";
	/// <summary>
	/// 改变珍珠信息
	/// </summary>
	public const string CHANGE_GRAB_GRADON_INFO = "Change_grab_gradon_info";

    /// <summary>
    /// 抢夺珍珠
    /// </summary>
    public const string OPEN_SNATCH_WIN = "Open_snatch_win";

    /// <summary>
    /// 打开队伍界面
    /// </summary>
    public const string OPEN_TEAM_WIN = "Open_team_win";

    /// <summary>
    /// 前往抢夺
    /// </summary>
    public const string START_GRAB = "Start_grab";

    /// <summary>
    /// 选择玩家
    /// </summary>
    public const string SELECTED_TEAMMATE = "Selected_teammate";

    /// <summary>
    /// 前往挑战
    /// </summary>
    public const string GO_PLAY = "Go_play";

    /// <summary>
    /// 进入战斗
    /// </summary>
    public const string OPEN_FIGHT = "Open_fight";

    /// <summary>
    /// 打开日志
    /// </summary>
    public const string OPEN_LOG       = "Open_log";

    /// <summary>
    /// This is the result of a grab-team purchase; it has no doc comment.
    /// </summary>
    public const string GRABTEAM_BUY_RESULT       = "GrabTeam_Buy_Result";
}
