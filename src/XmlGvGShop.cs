/// <summary>
/// Record pairing a spend_type string with an integer spend_num.
/// </summary>
public class XmlGvGShop 
{
    public int id;
    public string spend_type;
    public int spend_num;
}
