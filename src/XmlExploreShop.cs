public class XmlExploreShop
{
    public int id; // 编号   商品id
    /// <summary>
    /// 1 means first purchase and 2 means fixed.
    /// </summary>
    public int purchase_type; // 购买类型 1首次购买 2固定
    public string name; // 商品名称
    public int exchange_cost; // 所需银币花费
    public int exchange_costyb; // 所需元宝花费
    public int quality; // 商品品阶
    public string pic; // 物品渲染图
    public string dec; // 物品描述
    public int open_lv; // 开放等级
    public string exchange_costsj;// 伤疾兑换价格
    public string buy_type; 
}
