/// <summary>
/// Holds userid, heroid, power and nickname for one user.
/// </summary>
public class FightingUserInfoVO
{
    public int userid;
    public int heroid;
    public int power;
    public string nickname;
}
