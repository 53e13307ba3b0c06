/// <summary>
/// Record with name, quality, head_icon and desc under an integer id.
/// </summary>
public class XmlResourceBaseCell 
{
    public int id;
    public string name;
    public int quality;
    public string head_icon;
    public string desc;
}
