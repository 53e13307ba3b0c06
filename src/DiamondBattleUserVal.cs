/// <summary>
/// Diamond battle part of the user data: seconds until it ends.
/// </summary>
public class DiamondBattleUserVal
{
    public int ctime;
}
