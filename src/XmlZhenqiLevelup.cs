/// <summary>
/// Record with a name and an upgrade_exp string under an id.
/// </summary>
public class XmlZhenqiLevelup 
{
    public int id;
    public string name;
    public string upgrade_exp;
}
