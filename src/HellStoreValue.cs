/*
 * Holds plain data shapes for store replies: a result, a list of store items and a few counters.
 * No behaviour is attached.
 */
using System.Collections.Generic;

public class HellStoreItemValue {
    public int bid;//1物品，2装备碎片，3装备
    public string ctype;//物品类型
    public int id;
    public int sid;
    public int num;
    /// <summary>
    /// While this is 0, the buy button stays enabled. HellStoreModel sets it to 1 after a
    /// successful buy.
    /// </summary>
    public int has;
}
public class HellStoreRefreshValue
{
    public ActionResult actionResult;
    public List<HellStoreItemValue> shopList;
    public int dfrom;
}

public class HellStoreValue
{
    public ActionResult actionResult;
    public List<HellStoreItemValue> shopList;
    public int ctime;
    public int fcount;
    public int max;
}
