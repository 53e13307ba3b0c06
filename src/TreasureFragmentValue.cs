using UnityEngine;

/// <summary>
/// 宝物碎片VO
/// </summary>
public class TreasureFragmentValue
{
    public int etid;              // 碎片在背包中的id，若为0，表示用户还没有拥有过该宝物碎片
    public int item_id;             // 物品id
    public int num;                 // 数量
}
