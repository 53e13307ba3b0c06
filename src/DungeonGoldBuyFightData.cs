/// <summary>
/// Holds num, gold and proc_count integers with no behaviour.
/// </summary>
public class DungeonGoldBuyFightData
{
    public int num;
    public int gold;
    public int proc_count;
}
