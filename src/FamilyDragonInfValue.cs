/// <summary>
/// Holds a family's id, name, level, three counts and a defend_rate string.
/// </summary>
public class FamilyDragonInfValue
{
    public int family_id;
    public string family_name;
    public int level;
    public int dragon_ball_num;
    public int crew_num;
    public int battle_num;
    public string defend_rate;
}
