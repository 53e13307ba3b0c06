/// <summary>
/// An id with refresh_buy and fight_buy integers, with no behavior.
/// </summary>
public class XmlFightJifen
{
    public int id;
    public int refresh_buy;
    public int fight_buy;
}
