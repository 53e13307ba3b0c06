using ProtoBuf;

/// <summary>
/// 2v2战斗信息
/// </summary>
[ProtoContract]
public class BattleTeamInfoValue
{
    /// <summary>
    /// 进攻方双方玩家信息
    /// </summary>
    [ProtoMember(1)]
    public BattleTeamUserValue[] akinfo;
    /// <summary>
    /// 防守方双方玩家信息 
    /// </summary>
    [ProtoMember(2)]
    public BattleTeamUserValue[] dfinfo;
    /// <summary>
    /// 第一战
    /// </summary>
    [ProtoMember(3)]
    public BattleTeamChannelValue[] channelOne;

    /// <summary>
    /// 第二战
    /// </summary>
    [ProtoMember(4)]
    public BattleTeamChannelValue[] channelTwo;

    /// <summary>
    /// 第三战
    /// </summary>
    [ProtoMember(5)]
    public BattleTeamChannelValue[] channelThree;
    /// <summary>
    /// 战斗回合信息
    /// </summary>
    [ProtoMember(6)]
    public BattleTeamRoundValue[] battleRoundInfo;

    /// <summary>
    /// 胜利方
    /// </summary>
    [ProtoMember(7)]
    public int win;
}

/// <summary>
/// 回合战斗
/// </summary>
[ProtoContract]
public class BattleTeamRoundValue
{
    /// <summary>
    /// 双方玩家信息
    /// </summary>
    [ProtoMember(1)]
    public BattleTeamUserValue[] userinfo;

    /// <summary>
    /// 战报唯一标志
    /// </summary>
    [ProtoMember(2)]
    public string battleKey;

    /// <summary>
    /// 获胜方 
    /// </summary>
    [ProtoMember(3)]
    public int winSide;
}

[ProtoContract]
public class BattleTeamUserValue
{
    [ProtoMember(1)]
    public string serverid;
    [ProtoMember(2)]
    public string userid;
    [ProtoMember(3)]
    public string nickName;
    [ProtoMember(4)]
    public string accountid;
    /// <summary>
    /// 英雄Id
    /// </summary>
    [ProtoMember(5)]
    public int heroid;

    /// <summary>
    /// 玩家战斗信道，总共有1,2,3
    /// </summary>
    [ProtoMember(6)]
    public int channel;

    /// <summary>
    /// 称号名称
    /// </summary>
    [ProtoMember(7)]
    public string cname; 
}
