/// <summary>
/// Holds the fields UIActivityItemRenderer draws one activity entry from.
/// </summary>
public class ActivityValue
{
    public string module;
    public int dir;
    public bool isLast;
    public bool flag;
    public int time;
}
