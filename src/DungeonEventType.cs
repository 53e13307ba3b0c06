using UnityEngine;

/// <summary>
/// These are the dungeon message names. DUNGEON_RANK_TYPE is an int stage-type parameter rather
/// than a message name.
/// </summary>
public class DungeonEventType
{
    #region 后台事件id

    /// <summary>
    /// 后台返回普通副本战斗结果
    /// </summary>
    public const string GENERAL_DUNGEON_RESULT = "GeneralDungeonResult";


    /// <summary>
    /// 普通副本更新
    /// </summary>
    public const string GENERAL_DUNGEON_UPDATE = "GeneralDungeonUpdate";

    /// <summary>
    /// 后台返回快速战斗结果
    /// </summary>
    public const string QUICK_BATTLE_REWARD_RESULT = "QuickBattleRewardResult";
    /// <summary>
    /// 后台返回精英副本战斗结果
    /// </summary>
    public const string ELITE_DUNGEON_RESULT = "EliteDungeonResult";

    /// <summary>
    /// 后台返回活动副本战斗结果
    /// </summary>
    public const string ACTIVITY_DUNGEON_RESULT = "ActivityDungeonResult";

    /// <summary>
    /// 后台返回副本星数奖励
    /// </summary>
    public const string GET_DUNGEON_STAR_REWARD = "GetDungeonStarReward";


    /// <summary>
    /// 后台返回副本掉落宝箱结果
    /// </summary>
    public const string GET_BOX_REWARD = "GetBoxReward";

    /// <summary>
    /// 通知界面可以领取宝箱
    /// </summary>
    public const string CAN_GET_BOX_REWARD = "CanGetBoxReward";

    #endregion

    /// <summary>
    /// 请求挑战普通副本
    /// </summary>
    public const string GENERAL_DUNGEON = "GeneralDungeon";

    /// <summary>
    /// 请求挑战精英副本
    /// </summary>
    public const string ELITE_DUNGEON = "EliteDungeon";

    /// <summary>
    /// 请求挑战活动副本
    /// </summary>
    public const string ACTIVITY_DUNGEON = "ActivityDungeon";

    /// <summary>
    /// 扫荡
    /// </summary>
    public const string MOPUP = "MopUp";

    /// <summary>
    /// 普通战斗
    /// </summary>
    public const string COMMON_FIGHT = "Common_Fight";


    /// <summary>
    /// 获得副本玩家数据
    /// </summary>
    public const string GET_FUBEN_PRE_BUY = "GetFubenPreBuy";

    /// <summary>
    /// 活动副本预战报类型
    /// </summary>
    public const string ACTIVITY_PRE_BUY_TYPE = "ActivityPreBuyType";

    /// <summary>
    /// 提示下个章节开启
    /// </summary>
    public const string DUNGEON_OPEN_NEXT_ALERT = "DungeonOpenNextAlert";

    /// <summary>
    /// 副本一键领取
    /// </summary>
    public const string DUNGEON_TOPUP_CLEAN_RESULT = "DungeonTopupCleanResult";


    /// <summary>
    /// 副本领取奖励的后台返回
    /// </summary>
    public const string DUNGEON_COLLECT_STAR_RESULT = "DungeonCollectStarResult";

    /// <summary>
    ///附加战斗的参数，1表示普通关卡，2表示精英关卡，3表示活动关卡。
    /// </summary>
    public const int DUNGEON_RANK_TYPE = 1;


    /// <summary>
    /// 普通副本后台返回战斗结果
    /// </summary>
    public const string GENERAL_DUNGEON_FIGHT_SUCCESS = "GeneralDungeonFightSuccess";

    /// <summary>
    /// 领取宝箱成功
    /// </summary>
    public const string GENERAL_DUNGEON_GET_BOX_REWARD_SUCCESS = "GeneralDungeonGetBoxRewardSuccess";

    /// <summary>
    /// 精英副本挑战完毕
    /// </summary>
    public const string ELITE_DUNGEON_FIGHT_SUCCESS = "EliteDungeonFightSuccess";

    /// <summary>
    /// 开启精英副本
    /// </summary>
    public const string ELITE_DUNGEON_OPEN = "EliteDungeonOpen";

    /// <summary>
    /// 领取宝箱成功
    /// </summary>
    public const string GET_COLLECT_STAR_SUCCESS = "GetCollectStarSuccess";



    /// <summary>
    /// 更新副本排行榜信息
    /// </summary>
    public const string DUNGEON_RANK_LIST_RESULT = "DungeonRankListResult";

    /// <summary>
    /// 后台返回关卡挑战附加战斗信息
    /// </summary>
    public const string DUNGEON_FIGHT_EXTRA_RESULT = "DungeonFightExtraResult";

    /// <summary>
    /// This is the result of buying extra fights with gold; it is paired with
    /// DUNGEON_GOLD_BUY_FIGHT_SUCCESS below.
    /// </summary>
    public const string DUNGEON_GOLD_BUY_FIGHT_RESULT = "DungeonGoldBuyFightResult";

    /// <summary>
    /// The value is spelled "Suuccess", and listeners must match that spelling exactly.
    /// </summary>
    public const string DUNGEON_GOLD_BUY_FIGHT_SUCCESS = "DungeonGoldBuyFightSuuccess";
}
