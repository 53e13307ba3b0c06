/// <summary>
/// Record holding an id, a name and an integer gift_type.
/// </summary>
public class XmlGifts  
{
    public int id;
    public string name;
    public int gift_type;
}
