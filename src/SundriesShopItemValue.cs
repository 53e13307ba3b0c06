/*
 * Describes one shop good; changeNum defaults to 1 and travels as purchase quantity.
 */
using System.Collections.Generic;

public class SundriesShopItemValue
{
	public int id;
	public int gold;
	public long hnum;
	public int pnum;
	public int oldold;
	public List<ResourceValue> list;
	public int goldItemId;
	public int goldItemBid;
    public int changeNum = 1;
}
