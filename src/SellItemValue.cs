/// <summary>
/// Holds itid, num, sellPrice, sellType and a value flag.
/// </summary>
public class SellItemValue
{
    public bool value;
    public int itid;
    public int num;
    public int sellPrice;
    public int sellType;
}
