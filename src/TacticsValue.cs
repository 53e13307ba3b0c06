using UnityEngine;

/// <summary>
/// A tactic owned by the player; tid is the server instance id.
/// </summary>
public class TacticsValue
{
    public int tid;  // 不可堆叠创建的唯一标识--服务器生成的唯一id
    public int fid;  // 战法id
    public int level;  // 等级
    public int exp;  // 经验值
    public int combine;  // 组合技能(是否开启)
    public int is_on;  // 是否装备 1上阵
    public int battle_num;  // 战力
}
