/// <summary>
/// Record with base_output, base_time and extend_time integers and an extend_cost string.
/// </summary>
public class XmlPeento 
{
    public int id;
    public string icon;
    public int base_output;
    public int base_time;
    public int extend_time;
    public string info;
    public string extend_cost;
}
