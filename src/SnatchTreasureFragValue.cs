/*
 * Holds a fragment id and its count, as two integers only.
 */
using UnityEngine;

public class SnatchTreasureFragValue
{
    public int fragId;      // 奖励碎片id
    public int fragCount;   // 奖励碎片数量
}
