/// <summary>
/// Per-level row with lv, quality, exp needs and bounds, and a refine_coin string.
/// </summary>
public class XmlFushiLv 
{
    public int id;
    public int lv;
    public int quality;
    public int need_exp;
    public string refine_coin;
    public int cost_exp;
    public int exp_min;
    public int exp_max;
}
