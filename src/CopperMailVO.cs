/// <summary>
/// Holds a mail's text, mtitle, battle_key, time_str and moreType.
/// </summary>
public class CopperMailVO
{
    public string text;
    public string mtitle;
    public string battle_key;
    public string time_str;
    public int moreType;

    public CopperMailVO()
    {
    }
}
