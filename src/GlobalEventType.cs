using UnityEngine;

/// <summary>
/// 全局消息
/// </summary>
public class GlobalEventType
{
    /// <summary>
    /// 改变
    /// </summary>
    public const string CHANGE = "Change";

    /// <summary>
    /// 完成
    /// </summary>
    public const string COMPLETE = "Complete";

    /// <summary>
    /// 更新
    /// </summary>
    public const string UPDATE = "Update";

    /// <summary>
    /// 点击
    /// </summary>
    public const string CLICK = "Click";

    /// <summary>
    /// 选中
    /// </summary>
    public const string SELECT = "Select";

    /// <summary>
    /// 获得焦点
    /// </summary>
    public const string FOCUS = "Focus";

    /// <summary>
    /// 暂停
    /// </summary>
    public const string PAUSE = "Pause";

    /// <summary>
    /// 用户升级
    /// </summary>
    public const string USER_LEVELUP = "UserLevelup";

    /// <summary>
    /// VIP升级
    /// </summary>
    public const string VIP_LEVELUP = "VipLevelup";

    /// <summary>
    /// 更新用户属性
    /// </summary>
    public const string UPDATE_USER_BEFORE = "UpdateUserBefore";

    /// <summary>
    /// 更新汇率
    /// </summary>
    public const string UPDATE_USER_AFTER = "UpdateUserAfter";

    /// <summary>
    /// 更新用户形象
    /// </summary>
    public const string UPDATE_USER_IMAGE = "UpdateUserImage";

    /// <summary>
    /// 更新倒计时
    /// </summary>
    public const string UPDATE_USER_TIMER = "UpdateUserTimer";

    /// <summary>
    /// 更新装备
    /// </summary>
    public const string UPDATE_EQUIP = "UpdateEquip";

    /// <summary>
    /// 更新宝物
    /// </summary>
    public const string UPDATE_TREASURE = "UpdateTreasure";

    /// <summary>
    /// 更新时装
    /// </summary>
    public const string UPDATE_DRESS = "UpdateDress";

    /// <summary>
    /// 更新战术
    /// </summary>
    public const string UPDATE_DIRECT = "UpdateDirect";

    /// <summary>
    /// 更新英雄
    /// </summary>
    public const string UPDATE_HERO = "UpdateHero";

    /// <summary>
    /// 更新战术碎片
    /// </summary>
    public const string UPDATE_TACTICS_FRAGMENT = "UpdateTacticsFragment";

    /// <summary>
    /// 更新宝石
    /// </summary>
    public const string UDPATE_STONE = "UpdateStone";

    /// <summary>
    /// 更新灵兽
    /// </summary>
    public const string UPDATE_GENUINE = "UpdateGenuine";

	/// <summary>
	/// 更新觉醒装备
	/// </summary>
	public const string UPDATE_AWAKEEQUIP = "UpdateAwakeEquip";

    /// <summary>
    /// 更新宝物宝石
    /// </summary>
    public const string UPDATE_TREASURESTONE = "UpdateTreasureStone";

    /// <summary>
    /// 更新体验金
    /// </summary>
    public const string UPDATE_HASPAY = "UpdateHaspay";
 
    /// <summary>
    /// 邀请其他人加入队伍
    /// </summary>
    public const string INVITE_TEAM = "InviteTeam";

    /// <summary>
    /// 出售装备成功
    /// </summary>
    public const string SELL_ITEM = "SellItem";

    /// <summary>
    /// 替换装备成功
    /// </summary>
    public const string EQUIP_REPLACE = "EquipReplace";

    /// <summary>
    /// 卸下装备成功
    /// </summary>
    public const string EQUIP_SETDOWN = "EquipSetdown";

    /// <summary>
    /// 装备强化成功
    /// </summary>
    public const string EQUIP_STRENGTHEN = "EquipStrengthen";

    /// <summary>
    /// 装备锻造成功
    /// </summary>
    public const string EQUIP_FORGE = "EquipForce";

    /// <summary>
    /// 换装成功
    /// </summary>
    public const string DRESS_REPLACE = "DressReplace";

    /// <summary>
    /// 时装强化成功
    /// </summary>
    public const string DRESS_STRENGTHEN = "DressStrengthen";

    /// <summary>
    /// 卸下时装成功
    /// </summary>
    public const string DRESS_SETDOWN = "DressSetdown";

    /// <summary>
    /// 上阵英雄成功
    /// </summary>
    public const string HERO_REPLACE = "HeroReplace";

    /// <summary>
    /// 复活英雄成功
    /// </summary>
    public const string HERO_RELIVE = "HeroRelive";

    /// <summary>
    /// 提升英雄等级成功
    /// </summary>
    public const string HERO_STRENGTHEN = "HeroStrengthen";

    /// <summary>
    /// 下阵英雄
    /// </summary>
    public const string HERO_SETDOWN = "HeroSetdown";

    /// <summary>
    /// 宝物替换成功
    /// </summary>
    public const string TREASURE_REPLACE = "TreasureReplace";

    /// <summary>
    /// 宝物卸下成功
    /// </summary>
    public const string TREASURE_SETDOWN = "TreasureSetdown";

    /// <summary>
    ///宝物提纯成功 
    /// </summary>
    public const string TREASURE_REFINE = "TreasureRefine";

    /// <summary>
    /// 宝物强化成功
    /// </summary>
    public const string TREASURE_STRENGTHEN = "TreasureStrengthen";

    /// <summary>
    /// 升级英雄(主要处理免费引导的事情)
    /// </summary>
    public const string DO_HERO_STRENGTHEN = "DoHeroStrengthen";

    /// <summary>
    /// 升级符魂(5级以上开启)
    /// </summary>
    public const string DO_HERO_STRENGTHEN_SOUL = "DoHeroStrengthenSoul";

    /// <summary>
    /// 升级符魂(5级)
    /// </summary>
    public const string DO_HERO_STRENGTHEN_SOUL_FIVE = "DoHeroStrengthenSoulFive";

    /// <summary>
    /// 自动一键购买退出
    /// </summary>
    public const string DROPSEARCH = "DropSearch";

    /// <summary>
    /// 特殊处理的更新指引
    /// </summary>
    public const string UPDATE_HUID = "UpdateHuid";

    /// <summary>
    /// 关闭英雄升级窗口
    /// </summary>
    public const string CLOSE_HERO_STRENGTHEN = "CloseHeroStrengthen";

    /// <summary>
    /// 关闭英雄复活窗口
    /// </summary>
    public const string CLOSE_HERO_RELIVE = "CloseHeroRelive";


    /// <summary>
    /// 显示挂机（在主界面右上角）
    /// </summary>
    public const string ON_SHOW_HAND_UP_BATTLE = "OnShowHandUpBattle";
    /// <summary>
    /// Here the value equals the constant name, unlike the Pascal-case values above.
    /// </summary>
    public const string UPDATE_POWER_CHANGE = "UPDATE_POWER_CHANGE";
    /// <summary>
    /// Here the value equals the constant name.
    /// </summary>
    public const string UPDATE_USER_HERO_POWER = "UPDATE_USER_HERO_POWER";
    /// <summary>
    /// Here the value equals the constant name; this is separate from ON_SHOW_HAND_UP_BATTLE.
    /// </summary>
    public const string SHOW_HAND_UP_ICON = "SHOW_HAND_UP_ICON";

}
