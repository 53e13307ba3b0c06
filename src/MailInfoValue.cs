/// <summary>
/// Holds one mail's id, src_name, mtitle, battle_key, mtype, text, status, ctype and mtime.
/// </summary>
public class MailInfoValue
{
    public int id;
    public string src_name;
    public string mtitle;
    public string battle_key;
    public int mtype;
    public string text;
    public int status;
    public int ctype;
    public int mtime;
}
