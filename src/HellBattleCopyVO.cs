/// <summary>
/// Holds hell_id, type_level, hell_head, name, star, boss_ID and worth_coin.
/// </summary>
public class HellBattleCopyVO
{
    public int hell_id;
    public int type_level;
    public string hell_head;
    public string name;
    public int star;
    public int boss_ID;
    public int worth_coin;
}
