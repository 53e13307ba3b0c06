/// <summary>
/// Holds user_id, nickname, level, btscore, status and onls for one friend.
/// </summary>
public class FriendsValue
{
    public int user_id;
    public string nickname;
    public int level;
    public int btscore;
    public int status;
    public int onls;

    public FriendsValue()
    {
    }
}
