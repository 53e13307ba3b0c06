/// <summary>
/// Record with info text, an integer type and a couple_group string.
/// </summary>
public class XmlHandbookTarget 
{
    public int id;
    public string info;
    public int type;
    public string couple_group;
}
