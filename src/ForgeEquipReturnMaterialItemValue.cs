/// <summary>
/// An award entry made of three integers: type, id and num.
/// </summary>
public class ForgeEquipReturnMaterialItemValue
{
    public int type;
    public int id;
    public int num;
}
