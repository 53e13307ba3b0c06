/// <summary>
/// Shop row with free_time_cd, single and ten gold costs, counters and gift.
/// </summary>
public class XmlHerosShop 
{
    public int id;
    public string name;
    public int free_time_cd;
    public int gold_cost;
    public string cost_item;
    public int gold_cost_ten;
    public int new_special_times;
    public int special_times;
    public string gift;
}
