/// <summary>
/// Record with an id, info text, an effect_type code and an effect_add string.
/// </summary>
public class XmlFormationAdd 
{
    public int id;
    public string info;
    public int effect_type;
    public string effect_add;
}
