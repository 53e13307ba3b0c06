/*
 * Pairs an ActionResult with a list of SnatchTreasureUserList entries.
 */
using UnityEngine;
using System.Collections.Generic;

public class SnatchTreasureIndianaListValue
{
    public ActionResult actionResult;
    public List<SnatchTreasureUserList> userlist;
}
