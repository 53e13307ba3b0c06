/// <summary>
/// 活动相关事件分类
/// </summary>
public class ActivityEventType
{
    /// <summary>
    /// Each value is the literal string key for one activity event category; changing the text
    /// changes the key itself, not just the constant.
    /// </summary>
    public const string ACTIVITY_ARENA = "ActivityArena";
    public const string ACTIVITY_LOCK_DEMON_TOWER = "ActivityLockDemonTower";
    public const string ACTIVITY_BOSS_BATTLE = "ActivityBossBattle";
	public const string ACTIVITY_DIAODA_BATTLE = "ActivityDiaodaBattle";
	public const string ACTIVITY_SNATCH_TREASURE = "ActivitySnatchTreasure";
	public const string ACTIVITY_MATCHMAGICAL = "ActivityMatchmagical";	
	public const string ACTIVITY_COPPER = "ActivityCopper";
	
}
