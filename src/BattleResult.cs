/// <summary>
/// Outcome of a fight for the local user. BattleModel sets Win or None and HandUpModel Left or Right, while every screen
/// tests Victory (and ArenaModel Defeat), so Win and Left are Victory and None and Right are Defeat.
/// </summary>
public enum BattleResult
{
    Error = -1,
    Defeat = 0,
    Victory = 1,
    None = Defeat,
    Win = Victory,
    Left = Victory,
    Right = Defeat,
}
