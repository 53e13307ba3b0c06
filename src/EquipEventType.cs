using UnityEngine;

/// <summary>
/// These are the equipment message names. GET_FRAGMENT_LIST has the value "Get_tfragment_list", and
/// listeners must use that exact string.
/// </summary>
public class EquipEventType
{
    /// <summary>
    /// 佩戴装备成功
    /// </summary>
    public const string SET_ARM = "Set_arm";

    /// <summary>
    /// 升级装备(宝物)
    /// </summary>
    public const string UP_ITEM_LEVEL = "Up_item_level";

    /// <summary>
    /// 一键升级(宝物)
    /// </summary>
    public const string AUTO_UP_ITEM_LEVEL = "Auto_up_item_level";

    /// <summary>
    /// 获取碎片列表
    /// </summary>
    public const string GET_FRAGMENT_LIST = "Get_tfragment_list";

    /// <summary>
    /// 获取时装列表
    /// </summary>
    public const string GET_DRESS_LIST = "Get_dress_list";

    /// <summary>
    /// 请求洗练(宝物)
    /// </summary>
    public const string WASH = "Wash";

    /// <summary>
    /// 请求替换洗练(宝物)
    /// </summary>
    public const string REPLACE_WASH = "Replace_wash";

    /// <summary>
    /// 扩充成功,扩充包裹
    /// </summary>
    public const string BUY_BAG_SUCC = "Buy_bag_succ";

    /// <summary>
    /// 出售道具
    /// </summary>
    public const string SELL_ITEM_SUCC = "Sell_item_succ";


    /// <summary>
    /// 显示装备信息
    /// </summary>
    public const string SHOW_EQUIP_ITEM = "Show_equip_item";

    /// <summary>
    /// 显示碎片信息
    /// </summary>
    public const string SHOW_FRAGMENT_ITEM = "Show_fragment_item";

    /// <summary>
    /// 显示时装信息
    /// </summary>
    public const string SHOW_DRESS_ITEM = "Show_dress_item";

    /// <summary>
    /// 打开强化窗口
    /// </summary>
    public const string OPEN_STRENGTHEN_WIN = "Open_strengthen_win";

	/// <summary>
	/// Opens the refine ("succinct") window; it has no doc comment.
	/// </summary>
	public const string OPEN_SUCCINCT_WIN = "Open_succinct_win";
    /// <summary>
    /// 碎片合成请求
    /// </summary>
    public const string FRAG_COMPOSITE = "Frag_composite";
    /// <summary>
    /// 碎片合成可用状态
    /// </summary>
    public const string CLICK_CHECK = "Click_check";
    /// <summary>
    /// 选择升多少阶
    /// </summary>
    public const string SELECT_STAR = "Select_star";


    /// <summary>
    /// This has no doc comment; its value differs from OPEN_SUCCINCT_WIN's, so the two are
    /// dispatched separately.
    /// </summary>
    public const string EQUIP_SUCCINCT = "Equip_Succinct";
}
