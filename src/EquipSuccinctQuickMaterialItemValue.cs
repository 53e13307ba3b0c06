/// <summary>
/// One refine stone in the quick refine popup: owned and chosen count.
/// </summary>
public class EquipSuccinctQuickMaterialItemValue
{
    public int item_id;
    public int num;
    public int need;
}
