/*
 * Four plain fields, of which building_change is the only string.
 */
using UnityEngine;

public class XmlBallRob
{
	public int can_rob;
	public string building_change;
	public int recover_time;
	public int state_up;
}
