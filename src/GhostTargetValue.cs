/// <summary>
/// Holds pos, target and status integers.
/// </summary>
public class GhostTargetValue
{
    public int pos;
    public int target;
    public int status;
}
