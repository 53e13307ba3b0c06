/// <summary>
/// Holds a floor, an ItemValue array and a status integer.
/// </summary>
public class TowerSpecialRewardData
{
    public int floor;
    public ItemValue[] itemValues;
    public int status;
}
