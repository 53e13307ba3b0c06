using UnityEngine;

/// <summary>
/// Single raid result; reward_info arrives as an unparsed string.
/// </summary>
public class SnatchTreasureStartStealValue
{
    public int silver;          // 银币
    public int getexp;          // 经验
    public string reward_info;  // 随机出道具信息
    public int get_frag;        // 是否获得碎片
    public string battle_key;   // 战报键
    public int win_flag;        // 战胜标志
}
