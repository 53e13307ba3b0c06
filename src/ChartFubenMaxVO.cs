/*
 * Holds the result that ChartDropSearchController.OnGetFubenMaxResult receives.
 */
using UnityEngine;

public class ChartFubenMaxVO
{
    public ActionResult actionResult;

    public int fuben_id;

    public int elite;

    public int strong_id;
}
