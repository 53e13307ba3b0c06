/// <summary>
/// Holds hero_id, the hf_ user fields, round, win and battle_key.
/// </summary>
public class MatchMagicalMyGameVO
{
    public int hero_id;
    public int hf_user_id;
    public int hf_level;
    public string hf_nickname;
    public string hf_fname;
    public int round;
    public int win;
    public string battle_key;
}
