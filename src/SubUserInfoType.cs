/// <summary>
/// Modes of SubUserInfoController: LEVEL (also Normal) shows the level block, Level shows the resource of bid,id
/// in its place.
/// </summary>
public enum SubUserInfoType
{
    Normal = 0,
    LEVEL = 0,
    Level = 1,
}
