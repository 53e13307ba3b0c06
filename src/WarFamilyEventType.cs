/// <summary>
/// Gives names to the event strings that the family war model sends to its observers. The
/// controllers register with the same text written out directly, such as "OpenWarFamilyInfo" and
/// "GetWarFamilyBattleUserScore". Because of that, changing a value here also means changing those
/// strings, or the observers stop receiving replies.
/// </summary>
public class WarFamilyEventType
{
    public const string OPEN_WAR_FAMILY_INFO = "OpenWarFamilyInfo";
    public const string SET_WAR_FAMILY_FIRE = "SetWarFamilyFire";
    public const string OPEN_WAR_FAMILY_BATTLE_INFO = "OpenWarFamilyBattleInfo";
    public const string REFRESH_WAR_FAMILY_BATTLE_INFO = "RefreshWarFamilyBattleInfo";
    public const string GOLD_WAR_FAMILY_BATTLE_NUM = "GoldWarFamilyBattleNum";
    public const string BATTLE_WAR_FAMILY_ARMY = "BattleWarFamilyArmy";
    public const string BATTLE_WAR_FAMILY_AUTO = "BattleWarFamilyAuto";
    public const string OPEN_WARD_FAMILY_WIN_AWARD = "OpenWarFamilyWinAward";
    public const string GIVE_WARD_FAMILY_WIN_AWARD = "GiveWarFamilyWinAward";
    public const string GET_WAR_FAMILY_BATTLE_RECORD = "GetWarFamilyBattleRecord";
    public const string GET_WAR_FAMILY_RANK_DOJO = "GetWarFamilyRankDojo";
    public const string GET_WAR_FAMILY_RANK_PEOPLE = "GetWarFamilyRankPeople";
    public const string GET_WAR_FAMILY_RANK_FAMILY = "GetWarFamilyRankFamily";
    public const string CHECK_WAR_FAMILY_WIN_AWARD_RED_DOT = "CheckWarFamilyWinAwardRedDot";
    public const string GET_WAR_FAMILY_BATTLE_USRE_SCORE = "GetWarFamilyBattleUserScore";
    public const string GET_WAR_FAMILY_USRE_RANK_SCORE = "GetWarFamilyUserRankScore";
}
