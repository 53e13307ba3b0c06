/// <summary>
/// Pairs a time integer with a gift string, with no behavior.
/// </summary>
public class XmlBuyCoinGift
{
	public int time;
	public string gift;
}
