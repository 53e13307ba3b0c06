/// <summary>
/// Plain record pairing an integer id with an integer fight_buy value.
/// </summary>
public class XmlFightPaiwei 
{
    public int id;
    public int fight_buy;
}
