/// <summary>
/// Holds an item ListCollection, created empty on construction, and a max integer.
/// </summary>
public class ItemModelValue
{
    public ListCollection item = new ListCollection();
    public int max;
}
