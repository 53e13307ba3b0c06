using UnityEngine;

/// <summary>
///积分兑换表 配置[兑换类型与兑换次数ID] [出售ID与出售物品数量]
/// </summary>
public class XmlExchange
{
    public int exchang_id;
    public string price;
    public string sell_rewards;
    public int sell_sum;
}
