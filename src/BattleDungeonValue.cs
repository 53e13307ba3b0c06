using System.Collections.Generic;
using ProtoBuf;

/// <summary>
/// Request data for a dungeon fight: the dungeon, the NPC, the formation and the heroes taking
/// part.
/// </summary>
public class BattleDungeonValue
{
    /// <summary>
    /// 战斗副本
    /// </summary>
    public int dungeonID;


    /// <summary>
    /// npc id
    /// </summary>
    public int npcID;

    /// <summary>
    /// 阵形类型
    /// </summary>
    public int armyType;

    /// <summary>
    /// 出战武将列表
    /// </summary>
    public List<BattleArmyValue> heroes;
}
