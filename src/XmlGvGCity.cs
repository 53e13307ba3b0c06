/// <summary>
/// Record with a name and a city_reward string under an integer id.
/// </summary>
public class XmlGvGCity 
{
    public int id;
    public string name;
    public string city_reward;
}
