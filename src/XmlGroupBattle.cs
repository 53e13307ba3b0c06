/// <summary>
/// Record with a name, an integer type and a reward string.
/// </summary>
public class XmlGroupBattle 
{
    public int id;
    public string name;
    public int type;
    public string reward;
}
