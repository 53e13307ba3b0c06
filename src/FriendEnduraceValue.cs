/// <summary>
/// Holds tid, send_uid, nickname, level, btscore, status and huid.
/// </summary>
public class FriendEnduraceValue
{
    public int tid;
    public int send_uid;
    public string nickname;
    public int level;
    public int btscore;
    public int status;
    public string huid;
}
