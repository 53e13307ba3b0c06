/*
 * Has the same five fields as ResourceValue, but no conversion methods or ProtoBuf tags.
 */
using UnityEngine;

public class SnatchTreasureOneKeyRewardItemInfoValue
{
	public int tid;
	public int bid;
	public string ctype;
	public int id;
	public int num;
}
