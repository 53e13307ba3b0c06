/// <summary>
/// Holds an ActionResult with gold, has_buy, vip_lv and max_buy.
/// </summary>
public class HellBattleBuyVO
{
    public ActionResult actionResult;
    public int gold;
    public int has_buy;
    public int vip_lv;
    public int max_buy;
}
