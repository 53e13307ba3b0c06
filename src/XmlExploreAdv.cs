/// <summary>
/// 探索宝藏 类型 适应度 [普通][大厅已经忽略]
/// </summary>
public class XmlExploreAdv
{
    public int id;
    public string name;
    public string dec;
    public string select_dec;
}
