using UnityEngine;

/// <summary>
/// These are the hero-contest message names. Each value mirrors its constant name in
/// underscore-separated title case.
/// </summary>
public class HeroRankEventType
{
    /// <summary>
    /// 争霸任务界面
    /// </summary>
    public const string OPEN_HERO_RANK_SUCCEED = "Open_Hero_Rank_Succeed";

    /// <summary>
    /// 争霸拥有英雄界面
    /// </summary>
    public const string OPEN_HERO_RANK_REWARD_SUCCEED = "Open_Hero_Rank_Reward_Succeed";

    /// <summary>
    /// 获得争霸奖励
    /// </summary>
    public const string GET_HERO_RANK_REWARD_SUCCEED = "Get_Hero_Rank_Reward_Succeed";


    /// <summary>
    /// 打开争霸商店界面成功
    /// </summary>
    public const string OPEN_HERO_RANK_STORE_SUCCEED = "Open_Hero_Rank_Store_Succeed";

    /// <summary>
    /// 购买商店物品成功
    /// </summary>
    public const string BUY_HERO_RANK_STORE_SUCCEED = "Buy_Hero_Rank_Store_Succeed";

    /// <summary>
    /// 获得英雄争霸战报信息成功
    /// </summary>
    public const string GET_HERO_RANK_BATTLE_RECORD_SUCCEED = "Get_Hero_Rank_Battle_Record_Succeed";

    /// <summary>
    /// 获取英雄争霸的战斗录像成功
    /// </summary>
    public const string GET_HERO_RANK_TOP_BATTLE_REPORT_SUCCEED = "Get_Hero_Rank_Top_Battle_Report_Succeed";

    /// <summary>
    /// 打开英雄争霸战斗界面成功
    /// </summary>
    public const string OPEN_HERO_RANK_BATTLE_SUCCEED = "Open_Hero_Rank_Battle_Succeed";

    /// <summary>
    /// 英雄争霸镖师重置成功
    /// </summary>
    public const string REFRESH_HERO_RANK_STORE_ENEMY_SUCCEED = "Refresh_Hero_Rank_Store_Enemy_Succeed";

    /// <summary>
    /// 发起英雄争霸战斗
    /// </summary>
    public const string FIGHT_HERO_RANK_SUCCEED = "Fight_Hero_Rank_Succeed";

    /// <summary>
    /// 刷新剩余挑战时间
    /// </summary>
    public const string ADD_HERO_RANK_TIME_SUCCEED = "Add_Hero_Rank_Time_Succeed";

    /// <summary>
    /// 获取英雄争霸排行信息成功
    /// </summary>
    public const string GET_HERO_RANK_RANK_SUCCEED = "Get_Hero_Rank_Rank_Succeed";
    /// <summary>
    /// 更新争霸信息
    /// </summary>
    public const string UPDATE_HERO_RANK_INFO_SUCCEED = "Update_Hero_Rank_Info_Succeed";
    /// <summary>
    /// 获取活动预告成功
    /// </summary>
    public const string GET_HERO_RANK_FAMOUS_SUCCEED = "Get_Hero_Rank_Famous_Succeed";
}
