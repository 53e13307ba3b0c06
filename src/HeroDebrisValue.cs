/// <summary>
/// Holds etid, id and num integers.
/// </summary>
public class HeroDebrisValue
{
    public int etid;
    public int id;
    public int num;
}
