/// <summary>
/// Three integer fields keyed by shopid, with no behavior.
/// </summary>
public class ShopGoodsValue
{
    public int shopid;
    public int bproc;
    public int proc_count;
}
