/// <summary>
/// Tabs of EquipPromotePopup.
/// </summary>
public enum EquipPromoteType
{
    Strengthen,
    Succinct,
    Forge,
    TreasureStrengthen,
    TreasureRefine,
}
