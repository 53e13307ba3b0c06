/// <summary>
/// Holds the exchange row fields plus vo, a reference to a HellExchangeVO object.
/// </summary>
public class XmlHellExchange 
{
	public int id;
	public string name;
	public string exchage_things;
	public string exchange_cost;
	public int need_stat;
	public int times; 
	public int times_day;		
	public int shop_type;
	public int num;

	public HellExchangeVO vo;
}
