using UnityEngine;

/// <summary>
/// These are the formation message names. This class has no access modifier, so it is internal to
/// its assembly.
/// </summary>
class FormationEventType
{
    #region

    /// <summary>
    /// 阵容调整英雄（在丘比特城里）
    /// </summary>
    public const string LINEUP_HERO_SUCCEED = "LineupHeroSucceed";

    /// <summary>
    /// 阵容调整英雄失败(只有一个英雄时，给提示并返回)
    /// </summary>
    public const string LINEUP_HERO_FAILED = "LineupHeroFailed";

    /// <summary>
    /// 英雄选中(弹出[替换，查看详情])
    /// </summary>
    public const string SETUP_ITEM_SUCCEED = "SetupItemSucceed";
    #endregion

    /// <summary>
    /// 点击英雄头像
    /// </summary>
    public const string CLICK_HEAD = "ClickHead";

    /// <summary>
    /// 调整英雄
    /// </summary>
    public const string LINEUP_HERO = "LineupHero";

    /// <summary>
    /// 查看英雄
    /// </summary>
    public const string CHECK_HERO = "CheckHero";

    /// <summary>
    /// 更新阵容显示英雄
    /// </summary>
    public const string UPDATE_LINEUP_HERO = "UpdateLineupHero";

    /// <summary>
    /// 阵容选择英雄窗口删除已在阵容中的英雄
    /// </summary>
    public const string DELETE_LINEUP_HERO = "DeleteLineupHero";

    /// <summary>
    /// 设置玩家装备
    /// </summary>
    public const string SETUP_EQUIP = "SetupEquip";

    /// <summary>
    /// 卸载玩家装备
    /// </summary>
    public const string SETDOWN_EQUIP = "SetdownEquip";

    /// <summary>
    /// 更新显示玩家装备
    /// </summary>
    public const string UPDATE_SETUP_EQUIP = "UpdateSetupEquip";

    /// <summary>
    /// 设置玩家宝物
    /// </summary>
    public const string SETUP_TREASURE = "SetupTreasure";

    /// <summary>
    /// 卸载玩家宝物
    /// </summary>
    public const string SETDOWN_TREASURE = "SetdownTreasure";

    /// <summary>
    /// 更新显示玩家宝物
    /// </summary>
    public const string UPDATE_SETUP_TREASURE = "UpdateSetupTreasure";

    /// <summary>
    /// 克隆人阵容调整英雄（成功调整跳转回阵容界面）
    /// </summary>
    public const string LINEUP_PARTNER_SUCCEED = "lineupPartnerSucceed";

    /// <summary>
    /// 点击克隆人头像
    /// </summary>
    public const string CLICK_PARTNER_HEAD = "clickPartnerHead"; 

    /// <summary>
    /// 点击灵兽
    /// </summary>
    public const string CLICK_GENUINE = "ClickGenuine"; 

    /// <summary>
    /// 设置玩家灵兽
    /// </summary>
    public const string SETUP_GENUINE = "SetupGenuine";

    /// <summary>
    /// 卸载玩家灵兽
    /// </summary> 
    public const string SETDOWN_GENUINE = "SetdownGenuine"; 

    /// <summary>
    /// 更新显示玩家灵兽
    /// </summary>
    public const string UPDATE_SETUP_GENUINE = "UpdateSetupGenuine"; 

    /// <summary>
    /// 设置灵兽成功(关闭灵兽界面)
    /// </summary>
    public const string SETUP_GENUINE_SUCCEED = "SetupGenuineSucceed"; 

    /// <summary>
    /// 更新后备灵兽
    /// </summary> 
    public const string UPDATE_BACKUP_GENUINE = "updateBackupGenuine"; 

    /// <summary>
    /// 查看他人阵容
    /// </summary> 
    public const string CHECK_OTHERS_FORMATION_SUCCEED = "CheckOthersFormationSucceed"; 

    /// <summary>
    /// 查看他人阵容收藏
    /// </summary> 
    public const string CHECK_OTHERS_FORMATION_COLLECTION_SUCCEED = "CheckOthersFormationCollectionSucceed"; 

    /// <summary>
    /// 查看他人心法成功
    /// </summary> 
    public const string CHECK_OTHERS_TACTICS_SUCCEED = "CheckOthersTacticsSucceed"; 

    /// <summary>
    /// 查看他人符石成功
    /// </summary> 
    public const string CHECK_OTHERS_STONE_SUCCEED = "CheckOthersStoneSucceed"; 

    /// <summary>
    /// 点击心法
    /// </summary>
    public const string CLICK_INTENSIFY_ITEM = "ClickIntensifyItem";

    /// <summary>
    /// 点击响应可升级的心法
    /// </summary>
    public const string CLICK_INTENSIFT_SHOW_ITEM = "ClickIntensifyShowItem";

    /// <summary>
    /// 阵容界面选择英雄后刷新阵容界面
    /// </summary>
    public const string UPDATE_SELECTED_HERO = "UpdateSeletedHero";

    /// <summary>
    /// 刷新符石大师界面
    /// </summary>
    public const string SHOW_INTENSIFYMASTER_LEVELUP = "ShowIntensifyMasterLevelUp";

    /// <summary>
    /// 请求符石界面详细信息
    /// </summary>
    public const string GET_HERO_FROM_LIST_SUCCEED = "GET_HERO_FROM_LIST_SUCCEED";

	/// <summary>
	/// Here the value equals the constant name, unlike most entries in this class.
	/// </summary>
	public const string BUY_PARTNER_POS = "BUY_PARTNER_POS";

	/// <summary>
	/// This is the result of BUY_PARTNER_POS.
	/// </summary>
	public const string BUY_PARTNER_POS_SUCCESS = "BUY_PARTNER_POS_SUCCESS";

	/// <summary>
	/// This is sent when the partner view closes; it has no doc comment.
	/// </summary>
	public const string ON_CLOSE_PARTNER = "ON_CLOSE_PARTNER";

	/// <summary>
	/// Shows a hero reached from the partner view; it has no doc comment.
	/// </summary>
	public const string SHOW_HERO_FROM_PARTNER = "SHOW_HERO_FROM_PARTNER";
	/// <summary>
	/// 心法搭配技能选择上阵
	/// </summary>
	public const string CHOOSE_UP_ASSOCIATION = "ChooseUpAssociation";

	/// <summary>
	/// 重置心法(还原心法技能)
	/// </summary>
	public const string RESET_ASSOCIATON = "ResetAssociation";

	/// <summary>
	/// 进阶成功，刷新界面
	/// </summary>
	public const string UPGRADE_INTENSIFT_ITEM = "CLICK_INTENSIFT_SHOW_ITEM";
	/// <summary>
	/// 更新心法升级状态
	/// </summary>
	public const string UPDATE_FORMATION_REDDOT = "UPDATE_FORMATION_REDDOT";
    /// <summary>
    /// 显示选择符石界面
    /// </summary>
    public const string SHOW_STONE_SELECT_RENDER = "SHOW_STONE_SELECT_RENDER";
}
