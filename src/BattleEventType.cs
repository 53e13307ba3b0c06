using UnityEngine;

/// <summary>
/// These are battle-flow message names. Every value from BATTLE_START to FINISH_SNATCH_AGAIN is
/// repeated in HandUpEventType, so a listener keyed on the string alone hears both battle paths.
/// </summary>
public class BattleEventType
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
    /// 引导表现完毕
    /// </summary>
    public const string FINISH_GUIDE_STORY = "FinishGuideStory";
}
