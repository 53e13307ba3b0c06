/// <summary>
/// One head in EquipPromotePopup: an EquipValue or TreasureValue and whether it is the one being promoted.
/// </summary>
public class EquipPromoteItemValue
{
    public object equip;
    public bool isSelected;
}
