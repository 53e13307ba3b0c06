/// <summary>
/// Record pairing a cost string with a reward string under an id.
/// </summary>
public class XmlPaiweishop 
{
    public int id;
    public string cost;
    public string reward;
}
