/// <summary>
/// Exchange row with an exchage_things string, two cost integers, limit counters and need_rank.
/// </summary>
public class XmlRankingExchange 
{
    public int id;
    public string name;
    public string exchage_things;
    public int exchange_cost;
    public int exchange_cost_hz;
    public int moretimes;
    public int times_limit_every;
    public int times_limit;
    public int exchange_resource;
    public int need_rank;
}
