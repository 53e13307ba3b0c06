using ProtoBuf;

/// <summary>
/// Full battle report. akArmy and dfArmy give each side's starting formation, and result lists the
/// per-round actions that are replayed against them.
/// </summary>
[ProtoContract]
public class BattleInfoValue
{
    /** 进攻方用户 */
    [ProtoMember(1)]
    public BattleUserValue akObj;

    /** 防守方用户 */
    [ProtoMember(2)]
    public BattleUserValue dfObj;

    /** 进攻方阵型 */
    [ProtoMember(3)]
    public BattleCardValue[] akArmy;

    /** 防守方阵型 */
    [ProtoMember(4)]
    public BattleCardValue[] dfArmy;

    /** 战报信息 */
    [ProtoMember(5)]
    public BattleCourseValue[] result;

    /** 获得战斗双方血量 */
    [ProtoMember(6)]
    public string btResult;

    /** 战报回合数 */
    [ProtoMember(7)]
    public int rounds;

    /** 服务器处理时间 */
    [ProtoMember(8)]
    public int bTime;

    /** 解析战报时间 */
    [ProtoMember(9)]
    public int fTime;

    /// <summary>
    /// 完整处理逻辑时间
    /// </summary>
    [ProtoMember(10)]
    public int allTime;

    /// <summary>
    /// 生成战报的key，用于生成服务器回放储存key
    /// </summary>
    [ProtoMember(11)]
    public string battle_key;

    /// <summary>
    /// 0 - 机器人0先手，1 - 玩家1先手
    /// </summary>
    [ProtoMember(12)]
    public int battle_first;
}
