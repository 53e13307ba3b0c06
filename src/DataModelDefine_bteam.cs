using ProtoBuf;
/// <summary>
/// 组队信息ChannelInfo
/// </summary>
[ProtoContract]
public class BattleTeamChannelValue
{
    /// <summary>
    /// 用户信息
    /// </summary>
    [ProtoMember(1)]
    public BattleTeamUserValue[] userInfo;

    /// <summary>
    /// 发起的动作
    /// 0：发起战斗
    /// 1：复活
    /// 2：发起favor
    /// 3：奖励界面
    /// 4：死亡出下一个
    /// 5：展示武将
    /// 6：展示战报
    /// 7：发布战斗
    /// 8：复活倒计时
    /// 9：显示组队战装配界面
    /// 10：显示是否装备阵法
    /// 11：战斗结束排序
    /// </summary>
    [ProtoMember(2)]
    public int action;

    /// <summary>
    /// 战斗信息
    /// </summary>
    [ProtoMember(3)]
    public BattleInfoValue battleInfo;
}

/// <summary>
/// 战斗返回值Team
/// </summary>
[ProtoContract]
public class BattleTeamFightValue
{
    /** 操作结果状态 */
    [ProtoMember(1)]
    public ActionResult actionResult;

    /// <summary>
    /// 战斗信息
    /// </summary>
    [ProtoMember(2)]
    public BattleTeamInfoValue teamInfo;

    /** 战报key */
    [ProtoMember(3)]
    public string battle_key;

    /** 战斗奖励 */
    [ProtoMember(4)]
    public ResourceValue[] rewardinfo;
		
    /// <summary>
    /// 战斗类型    
    /// </summary>
    [ProtoMember(5)]
    public string battle_type;

    /** 胜败 */
    [ProtoMember(6)]
    public int win;
		
    /** 银币 */
    [ProtoMember(7)]
    public int silver;

    /** 经验 */
    [ProtoMember(8)]
    public int getexp;

    /// <summary>
    /// 武将经验 
    /// </summary>
    [ProtoMember(9)]
    public int hero_soul;

}
