/// <summary>
/// Holds a UserDragonVO drainfo with netime, nctime, buy_proc and matime.
/// </summary>
public class UserDragonListVO
{
    public UserDragonVO drainfo;
    public int netime;
    public int nctime;
    public int buy_proc;
    public int matime;
}
