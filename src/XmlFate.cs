public class XmlFate
{
    public int fate_level; // 本命等级
    public string name; // 名称
    public string fate_icon; // 预览图
    public int star_cost; // 招财仙星花费
    public int coins_cost; 
    public string fate_supply_c; // 提升银币供应
}
