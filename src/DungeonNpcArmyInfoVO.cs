/// <summary>
/// Holds npc_id, is_beat, degree, fight and show, plus an isPlay flag.
/// </summary>
public class DungeonNpcArmyInfoVO
{
    public int npc_id;
    public int is_beat;
    public int degree;
    public int fight;
    public int show;
    public bool isPlay;
}
