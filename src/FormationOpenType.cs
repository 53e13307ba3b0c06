/// <summary>
/// Tab of the formation hero panel; the value is the index of the tab toggle (FormationLineupController).
/// </summary>
public enum FormationOpenType
{
    Strengthen = 0,
    Relive = 1,
    Equip = 2,
    Friendship = 3,
    Stone = 4,
    Association = 5,
    Genuine = 6,
}
