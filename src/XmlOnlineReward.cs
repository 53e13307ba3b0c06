public class XmlOnlineReward 
{
    public int  id;

    /// <summary>
    /// 领取这个物品的时间 秒
    /// </summary>
    public int reward_cd;

    public string online_rewards;
}
