/// <summary>
/// 英雄升级加属性表
/// </summary>
public class XmlImprovement 
{
    public int id;//ID
    public string name;//英雄名字
    public string spend_exp;//每个英雄基础属性升级消耗经验
    public string get_attribute;//对应英雄属性增加值
}
