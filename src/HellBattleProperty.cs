/// <summary>
/// Pairs a type with a string value that starts as "0" rather than null.
/// </summary>
public class HellBattleProperty
{
    public int type;
    public string value = "0";
}
