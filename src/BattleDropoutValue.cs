/// <summary>
/// Pairs a string type with an int value and has no behaviour.
/// </summary>
public class BattleDropoutValue
{
    public string type;
    public int value;
}
