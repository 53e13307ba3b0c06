/*
 * Plain data record holding an action result, a resource list, an id and one more integer field.
 */
using System.Collections.Generic;

public class TreasureGambleValue
{
    public ActionResult actionResult;
    public List<ResourceValue> listvo;
    public int id;
    public int culianzhi;
}
