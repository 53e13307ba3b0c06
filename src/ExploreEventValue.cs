/// <summary>
/// Holds one event's etype_id, event_id, win, fn, uname, reward string, idx, hero_id and
/// battle_num.
/// </summary>
public class ExploreEventValue
{
    public int etype_id;
    public int event_id;
    public int win;
    public string fn;
    public string uname;
    public string reward;
    public int idx;
    public int hero_id;
    public int battle_num;
}
