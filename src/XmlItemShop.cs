public class XmlItemShop 
{
    public int id;
    public int purchase_type;
    public string name;
    public string desc;
    public int gold_cost_ex;
    public int gold_cost;
    public int times_limit_every;
    public int times_limit;
    public string goods_show;
    public string vip_show;
    public string need_cost_change;
    public int open_lv;

    /// <summary>
    /// The first number of goods_show, as UIShopGoodsItemRenderer reads it.
    /// </summary>
    public enum GoodsType
    {
        ItemGoods = 6,
        Hero = 7
    }
}
