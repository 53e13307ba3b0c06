public class XmlHeroAwakenDirect 
{
    public int id;                  //物品id
    public string name;             //物品名称
    public string info;             //物品描述
    public int major_type;          //物品类型
    public int quality;             //物品品质
	public string add_attribute;    //属性加成
    public int max_stack;           //堆叠上限
    public string waken_resolve;    //可分解
    public string icon;             //图标
    public int buy_price;//物品售价
}
