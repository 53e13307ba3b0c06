/// <summary>
/// Keeps the badge (redDot) of the equipment and treasure collections. An activated collection
/// entry (activate 2) can be raised with a spare piece of the same item, so its badge is on while the
/// player holds such a piece that no hero wears. Called whenever pieces of that item are added,
/// changed or removed.
/// </summary>
public static class EquipBuffRedDot
{
    public static void SetEquipBuffRedDot(int itemId)
    {
        GlobalModel model = ModelManager.GetModel<GlobalModel>();
        CollectInfoVO collect = model.GetEquipCollectByID(itemId);
        if (collect == null)
        {
            return;
        }
        bool spare = model.Equips.Exists(delegate(EquipValue e) { return e.item_id == itemId && e.hpos == 0; });
        collect.redDot = collect.activate == 2 && spare ? 1 : 0;
    }

    public static void SetTreasureBuffRedDot(int itemId)
    {
        GlobalModel model = ModelManager.GetModel<GlobalModel>();
        CollectInfoVO collect = model.GetTreasuresCollectByID(itemId);
        if (collect == null)
        {
            return;
        }
        bool spare = model.Treasures.Exists(delegate(TreasureValue t) { return t.item_id == itemId && t.hpos == 0; });
        collect.redDot = collect.activate == 2 && spare ? 1 : 0;
    }
}
