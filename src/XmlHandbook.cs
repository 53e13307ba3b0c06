/// <summary>
/// Record with info, an integer type, and limit and couple_group strings.
/// </summary>
public class XmlHandbook 
{
    public int id;
    public string info;
    public int type;
    public string limit;
    public string couple_group;
}
