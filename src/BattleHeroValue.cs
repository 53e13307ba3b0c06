using ProtoBuf;

/// <summary>
/// 武将信息结构体
/// </summary>
[ProtoContract]
public class BattleHeroValue
{
    /// <summary>
    /// 武将ID
    /// </summary>
    [ProtoMember(1)]
    public int hero_id = 0;

    /// <summary>
    /// 武将状态
    /// </summary>
    [ProtoMember(2)]
    public int status = 0;

    /// <summary>
    /// 武将站位
    /// </summary>
    [ProtoMember(3)]
    public int pos = 0;
}
