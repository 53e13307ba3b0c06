/// <summary>
/// Holds type, id and count integers for one item.
/// </summary>
public class ItemValue
{
    public int type;
    public int id;
    public int count;

    public ItemValue()
    {
    }
}
