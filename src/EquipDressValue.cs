/// <summary>
/// Holds etid, item_id, num, major_type, level, hpos and ctime integers.
/// </summary>
public class EquipDressValue
{
    public int etid;
    public int item_id;
    public int num;
    public int major_type;
    public int level;
    public int hpos;
    public int ctime;
}
