/// <summary>
/// Holds an id, a ResourceValue gift, a rate string and cang.
/// </summary>
public class ExploreSearchingVO
{
    public int id;
    public ResourceValue gift;
    public string rate;
    public int cang;
}
