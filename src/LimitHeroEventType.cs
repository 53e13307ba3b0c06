using UnityEngine;

/// <summary>
/// These are the limited-hero message names. UPDATE has the same value as GlobalEventType.UPDATE,
/// and CLICK_HERO the same as HeroEventType.CLICK_HERO. The value of BUY_SUCCEED is spelled
/// "BuySucced".
/// </summary>
public class LimitHeroEventType
{
    /// <summary>
    /// 检测条件
    /// </summary>
    public const string INITIALIZE = "Initialize";
    /// <summary>
    /// 更新内容
    /// </summary>
    public const string UPDATE = "Update";
    /// <summary>
    /// 购买成功
    /// </summary>
    public const string BUY_SUCCEED = "BuySucced";
    /// <summary>
    /// 点击英雄
    /// </summary>
    public const string CLICK_HERO = "ClickHero";
}
