/// <summary>
/// 侠客战力表格解析格式
/// </summary>
public class XmlHeroFight
{
    /// <summary>
    /// 缺省ID
    /// </summary>
    public int id;


    /// <summary>
    /// 侠客ID
    /// </summary>
    public int hero_id;

    /// <summary>
    /// 侠客名字
    /// </summary>
    public string hero_name;

    /// <summary>
    /// 侠客种族
    /// </summary>
    public int race;

    /// <summary>
    /// 排序
    /// </summary>
    public int order;

    public int cost;

    public int open_lv;

    public int hero_piece;

    public int need_piece;

    public int fight_message;

    public int vip;

}
