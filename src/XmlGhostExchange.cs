/// <summary>
/// Record with an exchange_quality, an exchange_gitem string, ghost_need and reflesh_best.
/// </summary>
public class XmlGhostExchange 
{
    public int id;
    public int exchange_quality;
    public string exchange_gitem;
    public int ghost_need;
    public string reflesh_best;
}
