/// <summary>
/// Set record with a name, a next_set id, and suit and suit_desc strings.
/// </summary>
public class XmlFushiSet 
{
    public int id;
    public string name;
    public int next_set;
    public string suit;
    public string suit_desc;
}
