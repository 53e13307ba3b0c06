/*
 * Holds one server reply: an action result plus the world-buff payload.
 */
using UnityEngine;

public class GetWorldBuffRetVO
{
    public ActionResult actionResult;
    public WorldBuffRetVO listvo;
}
