/// <summary>
/// Entry point of the equipment detail popup. Every piece is shown by EquipSuitPopup, which also
/// lists the gear set; Type tells it whether the piece is the player's own (with its level cap and
/// set highlight) or another player's.
/// </summary>
public static class EquipPopup
{
    public enum Type
    {
        Owner,              /// 自己的装备
        Other,              /// 别人的装备
    }

    /// <summary>
    /// flags lists the buttons, '|'-separated ("Replace|Setdown|Strengthen|Forge", "Back", ...);
    /// handler receives the chosen action ("EquipStrengthen", "EquipReplace" ...) with the piece.
    /// </summary>
    public static void Show(EquipValue value, string flags = EquipSuitPopup.None, TypeEventHandler handler = null, Type type = Type.Owner)
    {
        EquipSuitPopup.Show(value, flags, handler, type);
    }
}
