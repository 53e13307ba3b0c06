/// <summary>
/// 进化系统事件列表
/// </summary>
public class TreasureEvoluationEventType
{

    /// <summary>
    /// 模块初始化成功
    /// </summary>
    public const string INIT_SUCCEED = "InitSucceed";

    /// <summary>
    /// 选择装备进化
    /// </summary>
    public const string CHOOSE_TREASURE_EVOLUATION = "ChooseTreasureEvoluation";

    /// <summary>
    /// 装备进化成功
    /// </summary>
    public const string TREASURE_EVOLUATION_SUCCEED = "TreasureEvoluationSuccees";

    /// <summary>
    /// 装备进化失败:材料不足
    /// </summary>
    public const string TREASURE_EVOLUATION_FAILED = "TREASURE_EVOLUATION_FAILED";

    /// <summary>
    /// 装备进化失败:本身材料不足
    /// </summary>
    public const string TREASURE_EVOLUATION_TRUE_FAILED = "TREASURE_EVOLUATION_TRUE_FAILED";

    /// <summary>
    /// 打开商店成功
    /// </summary>
    public const string OPEN_STORE_SUCCEED = "OPEN_STORE_SUCCEED";

    /// <summary>
    /// 购买商店物品成功
    /// </summary>
    public const string BUY_STORE_ITEM_SUCCEED = "BUY_STORE_ITEM_SUCCEED";

    /// <summary>
    /// 刷新商店列表成功
    /// </summary>
    public const string REFRESH_STORE_ITEM_SUCCEED = "REFRESH_STORE_ITEM_SUCCEED";

    /// <summary>
    /// 点击商店购买
    /// </summary>
    public const string CLICK_BUY = "CLICK_BUY";

    /// <summary>
    /// 选择奖励
    /// </summary>
    public const string SELECT_REWARD = "SELECT_REWARD";

    /// <summary>
    /// 打开宝物列表
    /// </summary>
    public const string OPEN_TREASURE_LIST = "OPEN_TREASURE_LIST";

    /// <summary>
    /// 打开进化界面成功
    /// </summary>
    public const string OPEN_TREASURE_EVOLUATION_SUCCEED = "OPEN_TREASURE_EVOLUATION_SUCCEED";

    /// <summary>
    /// 切换科技界面
    /// </summary>
    public const string CHANGE_TECHNOLOGY_BOX_SUCCEED = "CHANGE_TECHNOLOGY_BOX_SUCCEED";
}
