using System;
using ProtoBuf;

/// <summary>
/// One side of a battle report. userid together with serverid identifies the player across regions.
/// </summary>
[ProtoContract]
public class BattleUserValue
{
    /** 大区ID */

    [ProtoMember(1)]
    public string serverid;

    /** 角色ID */
    [ProtoMember(2)]
    public string userid;

    /** 角色名字 */
    [ProtoMember(3)]
    public string nickName;

    /** 战力值 */
    [ProtoMember(4)]
    public Int64 power;

    /** 用户阵营 */
    [ProtoMember(5)]
    public int campid;

    /// <summary>
    /// 连线羁绊ID
    /// </summary>
    [ProtoMember(6)]
    public int link_age_show;

    /// <summary>
    /// 已激活技能描述信息
    /// </summary>
    [ProtoMember(7)]
    public string skill_str;

    /// <summary>
    /// 玩家钻石信息
    /// </summary>
    [ProtoMember(8)]
    public ResourceValue diamond;

    /// <summary>
    /// 称号名称
    /// </summary>
    [ProtoMember(9)]
    public string cname; 
}
