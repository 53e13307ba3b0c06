/// <summary>
/// Holds dungeon_id, is_open, a DungeonNpcArmyInfoVO array, star counts, a change array and
/// isRedPoint.
/// </summary>
public class FubenDungeonListVO
{
    public int dungeon_id;
    public int is_open;
    public DungeonNpcArmyInfoVO[] npc_info;
    public int cur_star;
    public int all_stars;
    public int[] change;
    public int isRedPoint;
}
