public class XmlHeroAwakenSkillrandom 
{
    public int id;

    /// <summary>
    /// 单次消耗技能点数
    /// </summary>
    public string clear_awaken_spend;

    /// <summary>
    /// 消耗觉醒值
    /// </summary>
    public string awaken_spend;
}
