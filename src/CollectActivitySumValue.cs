/// <summary>
/// One entry of the bonus summary popup.
/// </summary>
public class CollectActivitySumValue
{
    public int id;
    public string type;
    public int activate;
    public int level;
    public int is_have;
}
