/*
 * Pairs an XmlItemShop entry with an integer isBuy flag, with no behavior.
 */
using UnityEngine;

public class ShopPacksValue
{
	public XmlItemShop item;
	public int isBuy;		//(1,已经购买过),(0,没有购买)
}
