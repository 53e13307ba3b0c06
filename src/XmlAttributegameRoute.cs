/// <summary>
/// 属性赛 [属性赛进度表]
/// </summary>
public class XmlAttributegameRoute
{
    public int id;
    public string level_style_01;
    /// <summary>
    /// Kept as a string, unlike the integer id, so it must be parsed before it can be compared with
    /// an id.
    /// </summary>
    public string level_next_levelid;
    public string position;
    public int level_style;	
}
