/// <summary>
/// Pairs an ActionResult with an ExploreSearchingListVO held in listvo.
/// </summary>
public class ExploreOpenSearchingListVO
{
    public ActionResult actionResult;
    public ExploreSearchingListVO listvo;
}
