/// <summary>
/// Like the shop records, except that spend_type here is an int.
/// </summary>
public class XmlMystery 
{
    public int id;
    public int spend_type;
    public int spend_num;
}
