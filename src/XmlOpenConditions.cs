/// <summary>
/// Open_conditions.xml配置表 xml格式
/// </summary>

public class XmlOpenConditions 
{

    /// <summary>
    /// The id is text, so rows are matched by string rather than by number.
    /// </summary>
    public string id;

    /// <summary>
    /// 该点击点的中文名字。
    /// </summary>
    public string name;

    public int open_point;

    public string point_out;

    /// <summary>
    /// 引导标识
    /// </summary>
    public string point_out_desc;

    public int guide_step;
    
    public int guide_type;

    public string output;

    public int yPos;
}
