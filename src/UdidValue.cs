/// <summary>
/// Holds type and status, server and user ids, user_name, the p_ fields, the is_ios fields and a
/// check_key string.
/// </summary>
public class UdidValue
{
    public string type;
    public int status;
    public int server_id;
    public int user_id;
    public string user_name;
    public string p_name;
    public string p_uid;
    public int p_status;
    public int is_ios_version;
    public int is_ios_update;
    public string is_ios_url;
    public string check_key;
}
