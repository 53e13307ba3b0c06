/// <summary>
/// Pairs a total_star integer with an add_percent string.
/// </summary>
public class HellBattleLastProperty
{
    public int total_star;
    public string add_percent;
}
