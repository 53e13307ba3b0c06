/// <summary>
/// Pairs a CopyEquipValue with a selectFalg selection flag.
/// </summary>
public class EquipSaleValue
{
    public CopyEquipValue equip;
    public bool selectFalg;
}
