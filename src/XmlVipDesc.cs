/// <summary>
/// Record with an integer type, and desc and desc_num strings.
/// </summary>
public class XmlVipDesc 
{
    public int id;
    public int type;
    public string desc;
    public string desc_num;
}
