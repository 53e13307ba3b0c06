using UnityEngine;

/// <summary>
/// These are the daily-task and achievement message names. UPDATE_FLAG has the same value as
/// ArmyGroupEventType.UPDATE_FLAG.
/// </summary>
public class BecomeStrongEventType
{
    /// <summary>
    /// 日常任务数据获取成功
    /// </summary>
    public const string GET_EVERYDAY_TASK_SUCC = "Get_everyday_task_succ";
    /// <summary>
    /// 跳转该界面
    /// </summary>
    public const string JUMP_MODULE = "Jump_module";
    /// <summary>
    /// 跳转到任务界面（跳转到副本）
    /// </summary>
    public const string JUMP_DUNGEON_MODULE = "Jump_Dungeon_module";
    /// <summary>
    /// 领取奖励
    /// </summary>
    public const string RECEIVE_AWARDS = "Receive_awards";
    /// <summary>
    /// 请求领取某个日常任务奖励
    /// </summary>
    public const string ACTIVE_RECEIVE_AWARD = "Active_receive_award";
    /// <summary>
    /// 请求领取日常任务某个积分奖励成功
    /// </summary>
    public const string ACTIVE_GENERAL_AWARD_SUCC = "Active_general_award_succ";
    /// <summary>
    /// 请求领取日常任务奖励成功
    /// </summary>
    public const string ACTIVE_RECEIVE_AWARD_SUCC = "Active_receive_award_succ";
    /// <summary>
    /// 获得变强信息成功
    /// </summary>
    public const string GET_STRONG_SUCC = "Get_strong_succ";
    /// <summary>
    /// 与美女指导对话
    /// </summary>
    public const string WOMAN_SAY = "Woman_say";
    /// <summary>
    /// 变强成就获取成功
    /// </summary>
    public const string GET_ACHIEVEMENT_SUCC = "Get_achievement_succ";
    /// <summary>
    /// 变强成就领取奖励
    /// </summary>
    public const string RECEIVE_ACHIEVEMENT_AWARDS = "Receive_achievement_awards";
    /// <summary>
    /// 变强成就获取成功
    /// </summary>
    public const string ACTIVE_ACHIEVEMENT_AWARD_SUCC = "Active_achievement_award_succ";
    /// <summary>
    /// 红点标记
    /// </summary>
    public const string UPDATE_FLAG = "Update_flag";
}
