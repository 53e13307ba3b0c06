/// <summary>
/// Record with a name, a direct_id string, and integer buy_cuilian and buy_price values.
/// </summary>
public class XmlGemExchange 
{
    public int id;
    public string name;
    public string direct_id;
    public int buy_cuilian;
    public int buy_price;
}
