/*
 * Holds an ActionResult plus current and max counts, two gold amounts, time data and a notice
 * string array.
 */
using UnityEngine;

public class WishingValue
{
    public ActionResult actionResult;
    public int remainingTime;
    public string time_str;
    public int curNum;
    public int maxNum;
    public int goldConsume;
    public int goldRestore;
    public string[] notice;
};
