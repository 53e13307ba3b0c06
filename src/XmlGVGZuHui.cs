/// <summary>
/// Record keyed by a string id rather than an int, with text fields and lv.
/// </summary>
public class XmlGVGZuHui 
{
    public string id;
    public string name;
    public string info;
    public string logo_pic;
    public int lv;
}
