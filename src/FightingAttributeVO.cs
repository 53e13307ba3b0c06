/// <summary>
/// Pairs an integer type with an integer value.
/// </summary>
public class FightingAttributeVO
{
    public int type;
    public int value;
}
