using UnityEngine;

/// <summary>
/// These are the fight-data result message names. FIGHTING_AUTO_RESULT is lower case, unlike the
/// other values here.
/// </summary>
public class FightingEventType
{
    /// <summary>
    /// 战力信息
    /// </summary>
    public const string FIGHTING_INIT_RESULT = "FightingInitResult";

    /// <summary>
    /// 追加战斗信息
    /// </summary>
    public const string FIGHTING_ADD_RESULT = "FightingAddResult";

    /// <summary>
    /// 取得战斗的战报
    /// </summary>
    public const string FIGHTING_MAIL_INFO_RESULT = "FightingMailInfoResult";

    /// <summary>
    /// 启动自动战斗
    /// </summary>
    public const string FIGHTING_AUTO_RESULT = "fighting_auto_result";
}
