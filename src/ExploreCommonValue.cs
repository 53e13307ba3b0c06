/// <summary>
/// Holds proc and win integers plus a ResourceValue reward array.
/// </summary>
public class ExploreCommonValue
{
    public int proc;
    public int win;
    public ResourceValue[] reward;
}
