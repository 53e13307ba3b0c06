/// <summary>
/// hero_levelup.xml英雄等级表 xml格式
/// </summary>
public class XmlHeroLevelUp
{

    /// <summary>
    /// 英雄Id
    /// </summary>
    public int id;

    /// <summary>
    /// 英雄名称
    /// </summary>
    public string name;

    /// <summary>
    /// 各级经验
    /// </summary>
    public int[] lv = new int[200];
}
