/// <summary>
/// Record linking an integer hero_id and quality to a name.
/// </summary>
public class XmlHeroExchange 
{
    public int id;
    public int quality;
    public int hero_id;
    public string name;
}
