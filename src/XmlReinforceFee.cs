/// <summary>
/// Record with a name and an upgrade_cost string under an id.
/// </summary>
public class XmlReinforceFee 
{
    public int id;
    public string name;
    public string upgrade_cost;
}
