/// <summary>
/// Base for the three CopyEquip classes, holding etid, item_id, num and priceValue.
/// </summary>
public class EquipItemValue
{
    public int etid;
    public int item_id;
    public int num;
    public bool priceValue;
}
