/// <summary>
/// Holds etid, item_id, major_type, level, num, exp, hero_id, hpos, position, item_type, shop, back
/// and a check flag.
/// </summary>
public class GenuineValue
{
    public int etid;
    public int item_id;
    public int major_type;
    public int level;
    public int num;
    public int exp;
    public int hero_id;
    public int hpos;
    public int position;
    public int item_type;
    public int shop;
    public bool check;
    public int back;
    public GenuineValue()
    {
    }
}
