/// <summary>
/// Holds level, gold and status integers for one item.
/// </summary>
public class GrowthProjectItemValue
{
    public int level;
    public int gold;
    public int status;
}
