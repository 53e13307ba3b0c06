/// <summary>
/// Record with an integer type and couple_cell and attribute strings.
/// </summary>
public class XmlHandbookCell 
{
    public int id;
    public int type;
    public string couple_cell;
    public string attribute;
}
