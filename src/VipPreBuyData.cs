/// <summary>
/// Holds type, gold, has_buy, vip_lv and max_buy; HellBattleBuyVO has the last four as well.
/// </summary>
public class VipPreBuyData
{
    public int type;
    public int gold;
    public int has_buy;
    public int vip_lv;
    public int max_buy;
}
