/// <summary>
/// Holds exid, status and ghost_need with a ResourceValue reward.
/// </summary>
public class GhostExchangeDataValue
{
    public int exid;
    public int status;
    public int ghost_need;
    public ResourceValue reward;
}
