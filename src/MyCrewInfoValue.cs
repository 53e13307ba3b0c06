/// <summary>
/// Holds user_id, img_id, nick_name, level, battle_num, call_num, have_call and selected.
/// </summary>
public class MyCrewInfoValue
{
    public int user_id;
    public int img_id;
    public string nick_name;
    public int level;
    public int battle_num;
    public int call_num;
    public bool have_call;
    public int selected;
}
