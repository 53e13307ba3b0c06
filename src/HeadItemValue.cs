/// <summary>
/// Holds index and id, head and background strings, and an isSelected flag.
/// </summary>
public class HeadItemValue
{
    public int index;
    public int id;
    public string head;
    public string background;
    public bool isSelected;

    public HeadItemValue()
    {
    }
}
