/// <summary>
/// Holds etid, id and num for one entry.
/// </summary>
public class GetHeroPieceListVO
{
    public int etid;
    public int id;
    public int num;
}
