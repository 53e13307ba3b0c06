/// <summary>
/// Holds a username and a password as two public string fields.
/// </summary>
public class AccountValue
{
    public string username;
    public string password;
}
