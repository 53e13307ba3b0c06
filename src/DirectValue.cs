/// <summary>
/// Holds etid, item_id, major_type, num and an isNew flag.
/// </summary>
public class DirectValue
{
    public int etid;
    public int item_id;
    public int major_type;
    public int num;
    public bool isNew;
}
