using UnityEngine;

//排行榜战力值
public class UserHeroPowerValue
{
	/// <summary>
	/// Lineup position paired with its power; power is a long.
	/// </summary>
	public int pos;  // 阵位置
	public long power;
}
