public class XmlLoginGift 
{
    /// <summary>
    /// 天ID
    /// </summary>
    public int  day_id;

    /// <summary>
    /// 每日领取的礼包
    /// </summary>
    public string  up_rewards;

    /// <summary>
    /// 总共领取，连续签到时候充值的钱
    /// </summary>
    public int  total_recharge;

    /// <summary>
    /// 连续签到中当日充值的额度奖励
    /// </summary>
    public string  recharge_rewards;
}
/// <summary>
/// Adds no fields. Rows of this table use exactly the columns of XmlLoginGift, but load into their
/// own type.
/// </summary>
public class XmlLoginGift_A : XmlLoginGift
{

}
