/// <summary>
/// One row for the rank reward popup: a 1-based rank index and its reward string.
/// </summary>
public class WarFamilyBattleRankRewardItemValue {
    public int index;
    public string reward;
}
