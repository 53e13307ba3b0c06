/// <summary>
/// Holds tid, bid, ctype, id, num and silver_extra for one reward.
/// </summary>
public class FubenRewardVO
{
    public int tid;
    public int bid;
    public string ctype;
    public int id;
    public int num;
    public int silver_extra;

    public FubenRewardVO()
    {
    }
}
