/// <summary>
/// Keyed by vip_level rather than id. Most later fields come in pairs that share a prefix: an int
/// such as conquer_fight_limit or fast_time next to a string cost or price field such as
/// conquer_fight_cost or fast_cost.
/// </summary>
public class XmlVip 
{
    public int vip_level;
    /// <summary>
    /// Every field from here through VIP_gift is a string, including the _add ones.
    /// </summary>
    public string strengthen_crit;
    public string edungeon_add;
    public string edungeon_cost;
    public string panax_add;
    public string panax_cost;
    public string treasure_add;
    public string treasure_cost;
    public string coins_add;
    public string coins_cost;
    public string tower_add;
    public string tower_cost;
    public string VIP_gift_title;
    public string VIP_gift;
    public int conquer_fight_limit;
    public string conquer_fight_cost;
    public int conquer_reload_limit;
    public string conquer_reload_cost;
    public int ghost_reload_limit;
    public string ghost_reload_cost;
    /// <summary>
    /// friend, jifen_times and paiwei_times are ints with no paired cost field.
    /// </summary>
    public int friend;
    public int xunbao_limit;
    public string xunbao_cost;
    public int jifen_times;
    public int paiwei_times;
    public int fast_time;
    public string fast_cost;
    public int bpfb_time;
    public string bpfb_cost;
    public int bpgw_time;
    public string bpgw_cost;
    public int tansuo_time;
    public string tansuo_cost;
    public int dragon_time;
    public string dragon_cost;
    public int buy_coin_time;
    public string buy_coin_price;
    public int all_time;
    public string all_cost;
}
