/// <summary>
/// Record holding an id, order and dec strings, and an integer type.
/// </summary>
public class XmlFormationCombine 
{
    public int id;
    public string order;
    public string dec;
    public int type;
}
