/// <summary>
/// Holds two ExploreResultValue entries, one under win and one under lost.
/// </summary>
public class ExplorePvPValue
{
    public ExploreResultValue win;
    public ExploreResultValue lost;
}
