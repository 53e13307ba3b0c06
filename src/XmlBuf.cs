/// <summary>
/// Plain record: an id with name, info and buf_icon_id strings.
/// </summary>
public class XmlBuf
{
    public int id;
    public string name;
    public string info;
    public string buf_icon_id;
}
