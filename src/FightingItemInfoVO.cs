/// <summary>
/// Holds bid, ctype, id and num for one item entry.
/// </summary>
public class FightingItemInfoVO
{
    public int bid;
    public string ctype;
    public int id;
    public int num;

    public FightingItemInfoVO()
    {
    }
}
