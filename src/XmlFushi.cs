/// <summary>
/// Stackable, sellable item record with quality, type, suit and star codes; next_level, stat_max,
/// the three cost fields and the add fields remain raw strings.
/// </summary>
public class XmlFushi 
{
    public int id;
    public string name;
    public string head_icon;
    public int quality;
    public int major_type;
    public int minor_type;
    public int suit;
    public int sell_able;
    public int sell_type;
    public int sell_num;
    public int max_stack;
    public string next_level;
    public string stat_max;
    public string perfect_cost;
    public string normal_cost;
    public string casting_cost;
    public int star;
    public string main_num;
    public string add_time;
    public string add_num;
}
