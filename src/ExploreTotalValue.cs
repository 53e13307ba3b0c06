/// <summary>
/// Groups the common, boss and PvP explore result holders into one object.
/// </summary>
public class ExploreTotalValue
{
    public ExploreCommonValue commonlist;
    public ExploreBossValue bosslist;
    public ExplorePvPValue pvplist;
}
