/// <summary>
/// Event names GlobalModel notifies. Each value is the name its observers register with as a
/// literal (LoadController observes "Complete", controllers observe "UpdateUserAfter", ...).
/// </summary>
public class GlobalModelNotifyType
{
    /// <summary>
    /// Each value repeats its constant's name exactly, so the constant and the bare literal are the
    /// same key. Changing a value here without also changing the literals that observers pass would
    /// leave those observers unnotified.
    /// </summary>
    public const string Complete = "Complete";
    public const string InviteTeam = "InviteTeam";
    /// <summary>
    /// These two values are spelled in upper case with underscores, unlike the others, and a
    /// literal has to be written the same way to match.
    /// </summary>
    public const string UPDATE_POWER_CHANGE = "UPDATE_POWER_CHANGE";
    public const string UPDATE_USER_HERO_POWER = "UPDATE_USER_HERO_POWER";
    public const string UpdateAwakeEquip = "UpdateAwakeEquip";
    public const string UpdateDirect = "UpdateDirect";
    public const string UpdateDress = "UpdateDress";
    public const string UpdateEquip = "UpdateEquip";
    public const string UpdateGenuine = "UpdateGenuine";
    public const string UpdateHaspay = "UpdateHaspay";
    public const string UpdateHero = "UpdateHero";
    public const string UpdateHuid = "UpdateHuid";
    public const string UpdateStone = "UpdateStone";
    public const string UpdateTacticsFragment = "UpdateTacticsFragment";
    public const string UpdateTreasure = "UpdateTreasure";
    public const string UpdateTreasureStone = "UpdateTreasureStone";
    public const string UpdateUserAfter = "UpdateUserAfter";
    public const string UpdateUserImage = "UpdateUserImage";
    public const string UpdateUserTimer = "UpdateUserTimer";
    /// <summary>
    /// UserLevelup and VipLevelup also match their names exactly; there is no separate "Up" casing.
    /// </summary>
    public const string UserLevelup = "UserLevelup";
    public const string VipLevelup = "VipLevelup";
}
