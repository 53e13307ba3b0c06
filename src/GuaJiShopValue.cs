/*
 * Shop entry record: Discount divides discount by 1000, so 850 gives 0.85; isCoinBuy is true only
 * for choosetype 1 or 2.
 */
using UnityEngine;

public class GuaJiShopValue
{
	public int bid;
	public string ctype;
	public int id;
	public int num;
	public long gold;
	public int[] rand;
	public int discount;
	public int choosetype;
	
	public float Discount { get{ return discount / 1000f;} }
	public bool isCoinBuy {get{ return choosetype == 2 || 1 == choosetype;}}
}
