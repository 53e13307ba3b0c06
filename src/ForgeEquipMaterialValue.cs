/// <summary>
/// Pairs a resource value with a flag that says whether the material is free.
/// </summary>
public class ForgeEquipMaterialValue
{
    public ResourceValue resourceValue;
    public bool isFree;
}
