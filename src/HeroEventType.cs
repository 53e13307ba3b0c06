using UnityEngine;

/// <summary>
/// These are the hero message names. The constant COMBINE_SUCCEED has the value "ComposeSucceed".
/// STRHENGTHEN_SUCCEED, SELL_SUCCEED and EXPAND_SUCCEED have the same values as in BagEventType.
/// </summary>
public class HeroEventType
{
    /// <summary>
    /// 英雄合成
    /// </summary>
    public const string COMBINE_SUCCEED = "ComposeSucceed";


    /// <summary>
    /// Has the same value as BagEventType.STRENGTHEN_SUCCEED.
    /// </summary>
    public const string STRHENGTHEN_SUCCEED = "StrengthenSucceed";

    /// <summary>
    /// Reports that reviving a hero succeeded.
    /// </summary>
    public const string RELIVE_SUCCEED = "ReliveSucceed";


    /// <summary>
    /// Has the same value as BagEventType.SELL_SUCCEED.
    /// </summary>
    public const string SELL_SUCCEED = "SellSucceed";


    /// <summary>
    /// 扩充
    /// </summary>
    public const string EXPAND_SUCCEED = "ExpandSucceed";




    /// <summary>
    /// 点击英雄
    /// </summary>
    public const string CLICK_HERO = "ClickHero";


    /// <summary>
    /// 点击碎片
    /// </summary>
    public const string CLICK_DEBRIS = "ClickDebris";


    /// <summary>
    /// 点击时装
    /// </summary>
    public const string CLICK_DRESS = "ClickDress";

    /// <summary>
    /// 点击合成 
    /// </summary>
	public const string CLICK_COMBINE = "ClickCombine";

    /// <summary>
    /// 升级失败（满级）
    /// </summary>
    public const string STRHENGTHEN_FAILED  = "StrengthenFailed";
}
