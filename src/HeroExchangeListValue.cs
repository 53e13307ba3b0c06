/*
 * Plain data holders into which server responses for the hero exchange are copied.
 */
using UnityEngine;


public class HeroExchangeListValue {
    public ActionResult actionResult;
    public HeroExchangeValue listvo;
}

public class HeroExchangeValue {
    public int[] quatw;
    public int[] quath;
    public int num;
    public int[] gold;
}
