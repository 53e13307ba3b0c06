using UnityEngine;

/// <summary>
/// These are the idle-battle message names. The values from BATTLE_START to FINISH_SNATCH_AGAIN are
/// identical to BattleEventType's, so subscribers keyed on the string receive events from both
/// sources.
/// </summary>
public class HandUpEventType
{

    /// <summary>
    /// 战斗开始
    /// </summary>
    public const string BATTLE_START = "BattleStart";

    /// <summary>
    /// 战斗结束
    /// </summary>
    public const string BATTLE_FINISH = "BattleFinish";

    /// <summary>
    /// 战斗出错
    /// </summary>
    public const string BATTLE_ERROR = "BattleError";

    /// <summary>
    /// 战斗初始化完毕
    /// </summary>
    public const string INITIALIZED = "Initialized";

    /// <summary>
    /// 轨迹播放开始
    /// </summary>
    public const string MOVE_START = "MoveStart";

    /// <summary>
    /// 轨迹播放结束
    /// </summary>
    public const string MOVE_FINISH = "MoveFinish";

    /// <summary>
    /// 过招播放完毕
    /// </summary>
    public const string COURSE_FINISH = "CourseFinish";

    /// <summary>
    /// 战斗结束，显示战斗奖励
    /// </summary>
    public const string SHOW_REWARD = "ShowReward";

    /// <summary>
    /// 确定完毕
    /// </summary>
    public const string FINISH_CONFIRM = "FinishConfirm";

    /// <summary>
    /// 分享完毕
    /// </summary>
    public const string FINISH_SHARE = "FinishShare";

    /// <summary>
    /// 回放完毕
    /// </summary>
    public const string FINISH_REPLAY = "FinishReplay";

    /// <summary>
    /// 阵容调整完毕
    /// </summary>
    public const string FINISH_CHECK_FORMATION = "FinishCheckFormation";

    /// <summary>
    /// 举报完毕
    /// </summary>
    public const string FINISH_SEND_REPORT = "FinishSendReport";

    /// <summary>
    /// 退出， 挑战成功
    /// </summary>
    public const string FINISH_DRAW = "FinishDraw";
    /// <summary>
    /// 退出， 前往挑战
    /// </summary>
    public const string FINISH_NAVIGATION = "FinishNavigation";
    /// <summary>
    /// 退出， 偷摸抢夺
    /// </summary>
    public const string FINISH_SNATCH_AGAIN = "FinishSnatchAgain";

    /// <summary>
    /// 获取挂机战斗完成
    /// </summary>
    public const string GET_HAND_UP_BATTLE_LIST_COMPLETE = "GetHandUpBattleListComplete";

    /// <summary>
    /// 领取奖励完成
    /// </summary>
    public const string HAND_UP_GET_REWARD_COMPLETE = "HandUpGetRewardComplete";

    /// <summary>
    /// 快速战斗完成
    /// </summary>
    public const string HAND_UP_QUICK_BATTLE_COMPLETE = "HandUpQuickBattleComplete";

    /// <summary>
    /// 快速跳过时间完成
    /// </summary>
    public const string HAND_UP_TIME_JUMP_COMPLETE        = "HandUpTimeJumpComplete";


    /// <summary>
    /// 挂机战斗自动
    /// </summary>
    public const string HAND_UP_BATTLE_AUTO = "HandUpBattleAuto";

    /// <summary>
    /// The only value in this class that uses underscores.
    /// </summary>
    public const string ON_SHOW_GUIDE_HANDUP_FIGHT = "On_Show_Guide_HandUp_Fight";
    /// <summary>
    /// Refreshes the hero owned by the idle battle; it has no doc comment.
    /// </summary>
    public const string UPDATE_HAND_UP_OWNER_HERO = "UpdateHandUpOwnerHero";
}
