/// <summary>
/// Searching.xml
/// xml寻访表
/// </summary>
public class XmlSearching 
{
    public int id;

    /// <summary>
    /// 资源类型
    /// </summary>
    public string res_type;

    /// <summary>
    /// 品质
    /// </summary>
    public int quality;

    /// <summary>
    /// 礼包
    /// </summary>
    public string gift;

    /// <summary>
    /// 权重
    /// </summary>
    public string weight;

    /// <summary>
    /// 首次
    /// </summary>
    public string first;

    /// <summary>
    ///确认
    /// </summary>
    public string claim;

    /// <summary>
    ///元宝
    /// </summary>
    public string cost;

    /// <summary>
    /// 名字
    /// </summary>
    public string name;

    /// <summary>
    /// 免费时间
    /// </summary>
    public int cd_time;
}
