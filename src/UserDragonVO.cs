/// <summary>
/// Holds hp, id and live integers.
/// </summary>
public class UserDragonVO
{
    public int hp;
    public int id;
    public int live;
}
