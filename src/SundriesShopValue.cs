/*
 * Init reply payload: remaining time plus the list of goods.
 */
using System.Collections.Generic;

public class SundriesShopValue
{
	public ActionResult actionResult;
	public int remainingTime;
    public string time_str;
	public List<SundriesShopItemValue> listInfo;
}
