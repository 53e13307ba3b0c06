/*
 * Holds one limited-shop offer: the source type, the buy record id and the remaining cooldown
 * count.
 */
using UnityEngine;
public class LimitShopValue
{
    public ActionResult actionResult;
    public int type = 0;
    public int buyid = 0;
    public int coldtime = 0;
}
