/*
 * Plain data holders for item exchange: the list reply, one exchangeable row, and a cell wrapper
 * that also marks the last cell.
 */
using System.Collections.Generic;

public class ItemChangeGoodItemCellValue
{
    public object data;
    public bool isLast;

}

public class OpenItemChangeListValue
{
    public ActionResult actionResult;
    public List<ItemChangeListValue> listInfo;
    public string time_str;
    public int remainingTime;
}

public class ItemChangeListValue
{
    public int id;
    public int pnum;
    public int hnum;
    public List<ResourceValue> list;
    public ResourceValue give;
}
