/*
 * One result entry: silver, getexp, a ResourceValue array, and fragment and index integers.
 */
using UnityEngine;

public class SnatchTreasureOneKeyRewardItemValue
{
	public int silver;
	public int getexp;
	public ResourceValue[] reward_info;
	public int fragmentid;
	public int index;
}
