/// <summary>
/// Request data for a tower fight; floor is the level being challenged.
/// </summary>
public class BattleTowerValue
{
    /// <summary>
    /// 挑战层数
    /// </summary>
    public int floor;
}
