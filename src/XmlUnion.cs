/// <summary>
///  union.xml羁绊(链条)效果表
/// </summary>
public class XmlUnion 
{
    public  int  id;
    public  string  name;
    public  string  info;
    /// <summary>
    /// group_heros_id is a single string, and no list parsing happens here.
    /// </summary>
    public  string  group_heros_id;
    public  string  attribute_type;
}
