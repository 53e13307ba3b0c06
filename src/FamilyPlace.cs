/// <summary>
/// Values of UserValue.family_place (ArmyGroupModel sets 1 for the founder).
/// </summary>
public enum FamilyPlace
{
    Leader = 1,
    Deputy = 2,
}
