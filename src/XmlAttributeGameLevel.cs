/*
 * Plain record; reward, rule and difficulty are all strings.
 */
using UnityEngine;

public class XmlAttributeGameLevel
{
	public int id;
	public int level_num;
	public string reward;   
	public string rule;    
	public string difficulty;   
}
