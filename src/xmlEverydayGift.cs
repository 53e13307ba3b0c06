/*
 * A vitality_limit integer with a vitality_reward string, with no behavior.
 */
using UnityEngine;

public class XmlEverydayGift
{
	public int id;
	public int vitality_limit;
	public string vitality_reward;
}
