/*
 * Plain record; type is a string, while the prices and weaght are integers.
 */
using UnityEngine;

public class XmlBoughtLimit
{
	public int id;
	public string  name;  
	public int relate_to; 
	public int weaght;
	public string type;
	public int price;
	public int limit_price;
}
