/// <summary>
/// Holds an ActionResult, a GuaJiShopValue shopList, ctime, fnum and max.
/// </summary>
public class OpenGuaJiShopValue
{
    public ActionResult actionResult;
    public GuaJiShopValue shopList;
    public int ctime;
    public int fnum;
    public int max;
}
