/// <summary>
/// Holds pos, targetid and status integers.
/// </summary>
public class GhostChooseValue
{
    public int pos;
    public int targetid;
    public int status;
}
