public class XmlHellArmy 
{
    /// <summary>
    /// ID
    /// </summary>
    public int id;

    /// <summary>
    /// 地狱头像
    /// </summary>
    public string hell_head;

    /// <summary>
    /// BOSSID
    /// </summary>
    public int boss_ID;

    public int worth_coin;

    /// <summary>
    /// 层次
    /// </summary>
    public string hell_level;

    /// <summary>
    /// 奖励预览
    /// </summary>
    public string reward_info;

    /// <summary>
    /// 战斗力
    /// </summary>
    public string power_num; 

    /// <summary>
    /// 难度数组
    /// </summary>
    public string[] hell_difficulty_ = new string[3];
}
