/// <summary>
/// Same shape as XmlFightJifenreward: an integer id paired with a reward string.
/// </summary>
public class XmlFightJifenwin 
{
    public int id;
    public string reward;
}
