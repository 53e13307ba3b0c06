public class XmlNewServer2
{
	public int id ;

    /// <summary>
    /// 活动期间总共购买的次数
    /// </summary>
    public int all_buy_days;

    /// <summary>
    /// 此次购买物品需要购买的次数
    /// </summary>
    public int need_to_buy;

    /// <summary>
    /// 购买以后的奖励
    /// </summary>
    public string buy_rewards;
}
