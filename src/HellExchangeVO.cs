/// <summary>
/// Pairs an exid with a times integer.
/// </summary>
public class HellExchangeVO
{
    public int exid;
    public int times;
}
