using UnityEngine;

/// <summary>
/// These are the growth-plan treasure message names, all lower case.
/// </summary>
public class GrowthProjectEventType
{
    /// <summary>
    /// 打开猎宝正面响应
    /// </summary>
    public const string GROW_OPEN_TREASURE_SUCCEED = "grow_open_treasure_succeed";

    /// <summary>
    /// 获取猎宝成功响应
    /// </summary>
    public const string GET_GROW_TREASURE_SUCCEED = "get_grow_treasure_succeed";

    /// <summary>
    /// 领取
    /// </summary>
    public const string CLICK_GET = "click_get";
}
