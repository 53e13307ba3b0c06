/*
 * An id with random and reward strings, with no behavior.
 */
using UnityEngine;

public class XmlAttributeGameTreasure
{
	public int id;
	public string random;   
	public string reward;     
}
