/// <summary>
/// 新版7日表
/// </summary>
public class XmlSeven 
{
    public int day;

    public int id1;

    public int id2;

    public int id3;

    public int id4;

    /// <summary>
    /// Unlike id1 to id4, id5 and id6 are strings.
    /// </summary>
    public string id5;

    public string id6;    
    
    /// <summary>
    /// 任务名称
    /// </summary>
    public string misstion_name;
}
/// <summary>
/// Adds no members and serves only as a separate type name.
/// </summary>
public class XmlSevenA : XmlSeven
{

}
