/// <summary>
/// Pairs an EquipDressValue with a selectFalg selection flag.
/// </summary>
public class EquipDressSaleValue
{
    public EquipDressValue dress;
    public bool selectFalg;

    public EquipDressSaleValue()
    {
    }
}
