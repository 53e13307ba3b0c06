/// <summary>
/// Holds an ExploreSearchingVO array plus free, taxc, getnum, istick and ctime.
/// </summary>
public class ExploreSearchingListVO
{
    public ExploreSearchingVO[] listvo;
    public int free;
    public int taxc;
    public int getnum;
    public int istick;
    public int ctime;
}
