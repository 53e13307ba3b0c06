/// <summary>
/// 宝物碎片
/// </summary>
public class XmlItemTreasureFragment
{
    public int id;
    public string name;
    public string info;
    public string body_img;
    public string head_icon;
    /// <summary>
    /// Unlike major_type in the other item records, this one is a string.
    /// </summary>
    public string major_type;
    public int quality;
    public int max_stack;
    public int treasure_id;
}
