/// <summary>
/// Event names of the guild windows, as ArmyActivityWin and ArmyCopyWin compare them.
/// </summary>
public static class EventName
{
    public const string Click_activity_button = "Click_activity_button";
    public const string CopyRankClose = "CopyRankClose";
}
