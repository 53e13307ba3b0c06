/// <summary>
/// Record linking a gift string to a next_gift id.
/// </summary>
public class XmlGuajiGift 
{
    public int id;
    public string gift;
    public int next_gift;
}
