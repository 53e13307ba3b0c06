/// <summary>
/// Carries the same fields as FriendsValue plus a huid string, without deriving from it.
/// </summary>
public class MyFriendValue
{
    public int user_id;
    public string nickname;
    public int level;
    public int btscore;
    public int status;
    public int onls;
    public string huid;

    public MyFriendValue()
    {
    }
}
