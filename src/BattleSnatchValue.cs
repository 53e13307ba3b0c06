/// <summary>
/// Holds three int fields, fragmentid, steal_type and steal_id, with no behaviour.
/// </summary>
public class BattleSnatchValue
{
    public int fragmentid;

    public int steal_type;

    public int steal_id;
}
