/// <summary>
/// Attribute ids of the "id,value|..." lists in the tables, as HeroHelper sums them: 1 hp, 2 attack, 6 physical defence,
/// 7 magic defence.
/// </summary>
public enum BattleAttribute
{
    Health = 1,
    Attack = 2,
    Melee = 6,
    Ranged = 7,
}
