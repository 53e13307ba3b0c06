using System;
using ProtoBuf;

/// <summary>
/// 战斗返回值
/// </summary>
[ProtoContract]
public class BattleFightValue
{
    /** 操作结果状态 */
    [ProtoMember(1)]
    public ActionResult actionResult;

    /// <summary>
    /// 战斗信息
    /// </summary>
    [ProtoMember(2)]
    public BattleInfoValue battleInfo;

    /** 战报key */
    [ProtoMember(3)]
    public string battle_key;
		
    /** 战斗奖励 */
    [ProtoMember(4)]
    public ResourceValue[] rewardInfo;

    /** 战斗获取掉落 */
    [ProtoMember(5)]
    public ResourceValue[] spoils;
		
    /// <summary>
    /// 战斗类型
    /// </summary>
    [ProtoMember(6)]
    public string battle_type;

    /** 胜败 */
    [ProtoMember(7)]
    public int win;
		
    /** 快速战斗 */
    [ProtoMember(8)]
    public int quick;

    /** 武将信息 */
    [ProtoMember(9)]
    public BattleHeroValue[] herolist;

    /**精英副本当前层*/
    [ProtoMember(10)]
    public int cur;

    /**重复战斗抵扣伤害**/
    [ProtoMember(11)]
    public Int64 kill_hp;

    /** 获取声望 */
    [ProtoMember(12)]
    public int get_prestige;

    /** 银币 */
    [ProtoMember(13)]
    public int silver;

    /** 经验 */
    [ProtoMember(14)]
    public int getexp;

    /** 抢夺 */
    [ProtoMember(15)]
    public int get_frag;

    /// <summary>
    /// 武将经验 
    /// </summary>
    [ProtoMember(16)]
    public int hero_soul;

    /// <summary>
    /// 掉落物
    /// </summary>
    [ProtoMember(17)]
    public ResourceValue[] luckyinfo;

    /// <summary>
    /// 地狱副本宝箱相关数据
    /// </summary>
    [ProtoMember(18)]
    public BattleHellRewardValue hellreward;

    /** 战斗场景 The battle's scene */
    [ProtoMember(19)]
    public string fire_scene;

    /** 战斗音乐 The battle's music */
    [ProtoMember(20)]
    public string fire_music;
}
