/// <summary>
/// Tabs of the formation backup screen.
/// </summary>
public enum FormationBackupType
{
    Hero,
    Equip,
    Treasure,
    Genuine,
    Parner,
}
