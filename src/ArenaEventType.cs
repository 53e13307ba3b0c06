using UnityEngine;

/// <summary>
/// Arena message names. Listeners match on the string value, so renaming a constant is safe but
/// changing its value breaks every subscriber keyed to the old text.
/// </summary>
public class ArenaEventType
{
    /// <summary>
    /// 请求竞技场挑战列表成功时广播
    /// </summary>
    public const string GET_CHALLENGE_LIST_SUCC = "Get_challenge_list_succ";
    /// <summary>
    /// 刷新挑战列表
    /// </summary>
    public const string REFRESH_CHALLENGE_LIST = "Refresh_challenge_list";
    /// <summary>
    /// 请求挑战
    /// </summary>
    public const string RANKING_FIGHT = "Ranking_fight";
    /// <summary>
    /// 快速挑战(挑战全部)
    /// </summary>
    public const string RANKING_MORE_FIGHT = "Ranking_more_fight";
    /// <summary>
    /// 请求竞技场排行榜成功
    /// </summary>
    public const string GET_RANK_LIST_SUCC = "Get_rank_list_succ";
    /// <summary>
    /// 请求商店列表数据
    /// </summary>
    public const string GET_EXCHANGE_LIST_SUCC = "Get_exchange_list_succ";
    /// <summary>
    /// 兑换物品
    /// </summary>
    public const string EXCHANGE_ITEM = "Exchange_item";
    /// <summary>
    /// 兑换物品数量
    /// </summary>
    public const string EXCHANGE_ITEM_NUM = "Exchange_item_num";
    /// <summary>
    /// 刷新个人信息
    /// </summary>
    public const string UPDATE_AREA_USER = "Update_area_user";
    /// <summary>
    /// 显示英雄信息
    /// </summary>
    public const string SHOW_HERO = "Show_hero";
    /// <summary>
    /// 改变玩家奖励
    /// </summary>
    public const string CHANGE_MY_RANK = "change_my_rank";
    /// <summary>
    /// 奖励动画播放完毕
    /// </summary>
    public const string CHANGE_MY_RANK_FINISH = "change_my_rank_finish";
    /// <summary>
    /// 固定玩家的排名
    /// </summary>
    public const string MARK_MY_RANK = "mark_my_rank";
    /// <summary>
    /// 播放连击特效结束
    /// </summary>
    public const string WIN_EFFECT_FINISH = "win_effect_finish";
    /// <summary>
    /// This has no doc comment; its meaning comes only from the code that sends and listens for it.
    /// </summary>
    public const string HIDE_ARENA_RANK = "hide_arena_rank";
    /// <summary>
    /// Uses the same lower-case style as the rank-animation messages above, unlike the capitalised
    /// request names.
    /// </summary>
    public const string EXCHANGE_FAIL = "exchange_fail";
    /// <summary>
    /// This value differs from RANKING_MORE_FIGHT's value, so listeners for the quick-challenge
    /// request do not receive this result.
    /// </summary>
    public const string RANKING_MORE_FIGHT_SUCCESS = "Ranking_More_Fight_Success";
}
