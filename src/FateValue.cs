/// <summary>
/// Pairs an ActionResult with fate_level and star integers.
/// </summary>
public class FateValue
{
    public ActionResult actionResult;
    public int fate_level;
    public int star;
}
