using UnityEngine;

/// <summary>
/// These are the gold-egg window's message names; there are two results, one for the list and one
/// for the reward claim.
/// </summary>
public class BadGoldEggEventType
{
    /// <summary>
    /// 金蛋信息列表成功
    /// </summary>
    public const string OPEN_EGG_SUCC = "Open_egg_succ";
    /// <summary>
    /// 获取奖励成功
    /// </summary>
    public const string GET_EGG_REWARD_SUCC = "Get_egg_reward_succ";
}
