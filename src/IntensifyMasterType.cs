/// <summary>
/// Kinds of intensify master bonus.
/// </summary>
public enum IntensifyMasterType
{
    EquipStrength,
    EquipRefine,
    TreasureStrength,
    TreasureRefine,
}
