/// <summary>
/// Marks DiamondBattleModel as the diamond battle model (no caller reaches a member through it).
/// </summary>
public interface IDiamondBattleModel
{

}
