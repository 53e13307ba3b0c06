/// <summary>
/// VIP信息 VIP等级 需要的充值金额
/// </summary>
public class XmlVipLevel 
{
    public int id;
    /// <summary>
    /// Besides id, need_charge is the only numeric field; all the description fields are strings.
    /// </summary>
    public int need_charge;
    public string charge_desc;
    public string reward_name_desc;
    public string rewards_desc;
    public string charge_desc_vip;
    public string reward_name_vipdesc;
    public string rewards_vipdesc;

    public string first_show;
}
