/// <summary>
/// Record with a name, an integer cost and a reward string.
/// </summary>
public class XmlGodWishSpend 
{
    public int id;
    public string name;
    public int cost;
    public string reward;
}
