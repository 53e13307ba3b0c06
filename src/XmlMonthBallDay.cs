/// <summary>
/// Keyed by day, and pairs each day with a gift string.
/// </summary>
public class XmlMonthBallDay 
{
    public int day;
    public string gift;
}
