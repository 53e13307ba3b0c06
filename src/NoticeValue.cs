/// <summary>
/// Pairs a type string with a userId string.
/// </summary>
public class NoticeValue
{
    public string type;
    public string userId;
}
