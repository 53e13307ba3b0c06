/// <summary>
/// Pairs an idx integer with an advid integer.
/// </summary>
public class ExploreAdvValue
{
    public int idx;
    public int advid;
}
