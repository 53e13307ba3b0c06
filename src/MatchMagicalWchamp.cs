/// <summary>
/// Holds ctype, cnum, gtype and gcum integers.
/// </summary>
public class MatchMagicalWchamp
{
    public int ctype;
    public int cnum;
    public int gtype;
    public int gcum;
}
