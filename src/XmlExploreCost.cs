/// <summary>
/// [短时间刷新价格表]
/// </summary>
public class XmlExploreCost
{
    /// <summary>
    /// The field is named Length but is a plain table column, not an array length.
    /// </summary>
    public int Length;
    public string price;
    public int vip_req;	
}
