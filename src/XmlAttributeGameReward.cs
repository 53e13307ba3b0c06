/*
 * Plain record with an integer exchang_num and string random, name and reward fields.
 */
using UnityEngine;

public class XmlAttributeGameReward
{
	public int id;
	public int exchang_num;
	public string random;  
	public string name;  
	public string reward;      
}
