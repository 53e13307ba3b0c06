using System.Collections.Generic;

public class TreasureEvoluationBaseValue
{
}

/// <summary>
/// 进化商店数据列表
/// </summary>
public class TreasureEvoluationListValue
{
    public ActionResult actionResult;

    /// <summary>
    /// Returned resources for an evolve attempt, with suc and lv.
    /// </summary>
    public List<ResourceValue> listvo;

    public int suc;

    public int lv;
}

/// <summary>
/// 进化材料物品数据
/// </summary>
public class TreasureEvoluationMaterialValue
{
    public int pos;
    public ResourceValue resourceValue;
    /// <summary>
    /// When true, the slot takes a player-chosen treasure and treasure may be null until one is
    /// picked. When false, resourceValue describes the cost.
    /// </summary>
    public bool isTreasure;
    public TreasureValue treasure;
}

/// <summary>
/// A single row of the select popup. isSelected is shared between the row renderer and the popup.
/// </summary>
public class TreasureEvoluationSelectItemValue
{
    public TreasureValue treasureValue;
    public bool isSelected;
}

/// <summary>
/// 神秘商店物品信息
/// </summary>
public class TreasureEvoluationStoreItemValue
{
    public int bid;
    public string ctype;
    public int id;
    public int sid;
    public int num;

    /// <summary>
    /// 0是没购买，>0是购买
    /// </summary>
    public int has;
}
/// <summary>
/// 神秘商店数据
/// </summary>
public class TreasureEvoluationStoreValue
{
    public ActionResult actionResult;

    /// <summary>
    /// 商店物品列表
    /// </summary>
    public List<TreasureEvoluationStoreItemValue> shopList;

    /// <summary>
    /// 刷新倒计时
    /// </summary>
    public int ctime;

    /// <summary>
    /// 免费次数
    /// </summary>
    public int fcount;

    /// <summary>
    /// 最大刷新次数
    /// </summary>
    public int max;

    /// <summary>
    /// 元宝刷新需要元宝数量
    /// </summary>
    public int ngold;
}
