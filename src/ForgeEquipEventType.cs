/// <summary>
/// Four string constants used as event type names for equip forging: init, choose, forge succeeded,
/// and forge succeeded with an update.
/// </summary>
public class ForgeEquipEventType {

    public const string INIT_SUCCEED = "InitSucceed";
    public const string CHOOSE_FORGE_EQUIP = "ChooseForgeEquip";
    public const string FORGE_EQUIP_SUCCEED = "ForgeEquipSucceed";
    public const string FORGE_EQUIP_SUCCEED_TOUPDATE = "ForgeEquipSucceedToUpdate";
}
