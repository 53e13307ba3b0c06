/// <summary>
/// Keyed by lv, and pairs each lv with a gift string.
/// </summary>
public class XmlMonthBallLv 
{
    public int lv;
    public string gift;
}
