/// <summary>
/// Holds an action result together with one item's evolve values.
/// </summary>
public class ForgeEquipBaseValue
{
    public ActionResult actionResult;
    public ForgeEquipItemEvolveValue item_evolve;
}
