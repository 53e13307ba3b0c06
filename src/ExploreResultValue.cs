/// <summary>
/// Pairs a proc integer with a ResourceValue reward array.
/// </summary>
public class ExploreResultValue
{
    public int proc;
    public ResourceValue[] reward;
}
