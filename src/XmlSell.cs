/// <summary>
/// sell.xml充值得转盘形式奖励配置表
/// </summary>
public class XmlSell 
{
    /// <summary>
    /// 转盘ID 
    /// </summary>
    public int sell_id;

    /// <summary>
    /// 额度
    /// </summary>
    public int price;

    public int half_price;

    /// <summary>
    /// 奖励
    /// </summary>
    public string sell_rewards;

    public int sell_sum;
}
/// <summary>
/// Same columns as XmlSell, kept as a separate type for its own table.
/// </summary>
public class XmlSell_A : XmlSell
{

}
