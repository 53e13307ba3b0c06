/*
 * Plain record; search_dungeon is a string, while the type fields and if_god are integers.
 */
using UnityEngine;

public class XmlDropSearch
{
	public int id;
	public string name;
	public int major_type;  // 大类型1--物品，2--武器，3--武器碎片，4--衣服，5--宝物，6--宝物碎片
	public int race;
	public int minor_type;
	public string search_dungeon;
	public int if_god;
}
