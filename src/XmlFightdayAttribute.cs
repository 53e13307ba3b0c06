/// <summary>
/// Record pairing an integer id with a cost that is kept as a string.
/// </summary>
public class XmlFightdayAttribute 
{
    public int id;
    public string cost;
}
