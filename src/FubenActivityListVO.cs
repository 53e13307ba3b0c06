/// <summary>
/// Holds a dungeon_id with proc and cost_energy integers.
/// </summary>
public class FubenActivityListVO
{
    public int dungeon_id;
    public int proc;
    public int cost_energy;
}
