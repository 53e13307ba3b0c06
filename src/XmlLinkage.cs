/// <summary>
/// 羁绊表
/// </summary>
public class XmlLinkage 
{
    public int id;//Id
    public string name;//羁绊名称
    public string icon;//羁绊图标名称
    public string icon_1;//羁绊图标（黑白）
    public int quality;//羁绊品质
    public int open_limit;//开启等级
    public int level_limit;//等级上限
    public string png;

    /// <summary>
    /// 英雄升级后对英雄加成的属性
    /// </summary>
    public string link_effect;

    /// <summary>
    ///  英雄在羁绊成就界面的加成属性(带颜色)
    /// </summary>
    public string link_brushes;
    public string levelup_cost;//羁绊进阶消耗资源
    public string levelup_coins;//消耗铜钱
    public string info;//进阶获得羁绊技能描述
    public string tablet_effect;//羁绊成就界面属性加成语句
    public string cell_group;//成就卡牌列表

    public string addition_pre;

    public string part_sat;

    public string part_name;
}
