/*
 * Holds the string keys for bag events: success notifications inside the request region, then
 * item, treasure and reward actions.
 */
using UnityEngine;

public class BagEventType 
{

    #region 请求消息

    public const string USE_ITEM_SUCCEED = "UseItemSucceed";


    /// <summary>
    /// Same string as HeroEventType.STRHENGTHEN_SUCCEED; the sell and expand keys likewise match
    /// HeroEventType.
    /// </summary>
    public const string STRENGTHEN_SUCCEED = "StrengthenSucceed";

    public const string REFINE_SUCCEED = "RefineSucceed";



    public const string SELL_SUCCEED = "SellSucceed";

    public const string EXPAND_SUCCEED = "ExpandSucceed";
    #endregion
    /// <summary>
    /// 使用物品
    /// </summary>
    public const string USE_ITEM = "UseItem";

    /// <summary>
    /// 点击物品
    /// </summary>
    public const string CLICK_ITEM = "ClickItem";

    /// <summary>
    /// 点击宝物
    /// </summary>
    public const string CLICK_TREASURE = "ClickTreasure";
    public const string SELECT_REWARD = "SelectReward";
}
