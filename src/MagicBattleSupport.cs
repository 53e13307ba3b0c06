/// <summary>
/// Holds bid, ctype, id, num, bet_id, bonus and select integers.
/// </summary>
public class MagicBattleSupport
{
    public int bid;
    public string ctype;
    public int id;
    public int num;
    public int bet_id;
    public int bonus;
    public int select;
}
