/// <summary>
/// Pairs an enemy OpenEnterArenaValue with battleType; isMySelf starts false.
/// </summary>
public class HeroRankBattleItemValue
{
    public OpenEnterArenaValue enemy;
    public int battleType;
    public bool isMySelf = false;
}
