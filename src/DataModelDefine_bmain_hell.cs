/*
 * Protobuf-net contracts for hell dungeon chest data: a section star value plus an array of
 * per-star reward entries.
 */
using ProtoBuf;

[ProtoContract]
public class BattleHellRewardInfoValue
{
    [ProtoMember(1)]
    public int star = 0;

    [ProtoMember(2)]
    public ResourceValue[] reward;
}

[ProtoContract]
public class BattleHellRewardValue
{
    /// <summary>
    /// 小节开始评分
    /// </summary>
    [ProtoMember(1)]
    public int section_star = 0;

    [ProtoMember(2)]
    public BattleHellRewardInfoValue[] reward;
}
