/// <summary>
/// Holds etid, item_id and num; CopyEquipFragmentValue.copy reads all three.
/// </summary>
public class EquipFragmentValue
{
    public int etid;
    public int item_id;
    public int num;
}
