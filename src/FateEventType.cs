using UnityEngine;

/// <summary>
/// These are the fate message names. The failure value is spelled "defail", and listeners must
/// match it exactly.
/// </summary>
public class FateEventType
{
    /// <summary>
    /// 获取宿命列表
    /// </summary>
    public const string GET_FATE_LIST_SUCCEED = "get_fate_list_succeed";

    /// <summary>
    /// 升级宿命等级
    /// </summary>
    public const string UP_FATE_LEVEL_SUCCEED = "up_fate_level_succeed";

    /// <summary>
    /// 升级宿命等级失败
    /// </summary>
    public const string UP_FATE_LEVEL_DEFAIL = "up_fate_level_defail";
}
