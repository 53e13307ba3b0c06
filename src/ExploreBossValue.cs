/// <summary>
/// Holds proc, win and lost integers plus a ResourceValue reward array.
/// </summary>
public class ExploreBossValue
{
    public int proc;
    public int win;
    public int lost;
    public ResourceValue[] reward;
}
