/// <summary>
/// Holds an ActionResult with get and buy integers and a list string.
/// </summary>
public class GrowthProjectValue
{
    public ActionResult actionResult;
    public int get;
    public int buy;
    public string list;
}
