public class XmlHeroAwaken 
{
    public int id;

    public string awaken_spend;

    /// <summary>
    /// 稀有技能觉醒
    /// </summary>
    public string special_spend;

    /// <summary>
    /// 普通技能觉醒
    /// </summary>
    public string nomal_spend;

    /// <summary>
    /// 侠客基础属性百分比 
    /// </summary>
    public string add_baseskill;

    /// <summary>
    /// 侠客觉醒属性百分比
    /// </summary>
    public string add_awaken_skill;
}
