/// <summary>
/// Values of HeroValue.is_on: 1 the main hero, 2 in the lineup, 4 a partner, 8 in reserve.
/// </summary>
public enum CGBattleProperty
{
    MainRole = 1,
    Lineup = 2,
    Assistance = 4,
    Backup = 8,
}
