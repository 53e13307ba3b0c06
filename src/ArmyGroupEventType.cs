using UnityEngine;
/// <summary>
/// 战队事件
/// </summary>
public class ArmyGroupEventType
{
    /// <summary>
    /// 打开战队列表窗口
    /// </summary>
    public const string OPEN_FAMILY_LIST = "Open_family_list";
    /// <summary>
    /// 获取家族列表成功
    /// </summary>
    public const string GET_FAMILY_LIST_SUCC = "Get_family_list_succ";
    /// <summary>
    /// 获取更多家族列表
    /// </summary>
    public const string GET_MORE_FAMILY = "Get_more_family";
    /// <summary>
    /// 请求加入战队
    /// </summary>
    public const string APPLY_FAMILY = "Apply_family";
    /// <summary>
    /// 请求取消申请
    /// </summary>
    public const string CANCE_APPLY_FAMILY = "Cance_apply_family";

    /// <summary>
    /// 打开战队主界面
    /// </summary>
    public const string OPEN_FAMILY_MAIN = "Open_family_main";
    /// <summary>
    /// 更新内部信息
    /// </summary>
    public const string UPDATE_INNER_DESCC = "Update_inner_desc";
    /// <summary>
    /// 更新内部信息成功
    /// </summary>
    public const string UPDATE_INNER_DESC_SUCC = "Update_inner_desc_succ";
    /// <summary>
    /// 打开战队殿堂
    /// </summary>
    public const string OPEN_FAMILY_HALL = "Open_family_hall";
    /// <summary>
    /// 成员每日贡献
    /// </summary>
    public const string FAMILY_DAY_DEVOTE  = "Family_day_devote";
    /// <summary>
    /// 打开战队建筑窗口
    /// </summary>
    public const string OPEN_BUILDING_WIN  = "Open_building_win";
    /// <summary>
    /// 升级战队
    /// </summary>
    public const string UPGRADE_BUILDING = "Upgrade_building";
    /// <summary>
    /// 打开高级商店
    /// </summary>
    public const string OPEN_STORE_FINE = "Open_store_fine";
    /// <summary>
    /// This is the result counterpart of OPEN_STORE_FINE; the two values differ only by the "_succ"
    /// suffix.
    /// </summary>
    public const string OPEN_STORE_FINE_SUCC  = "Open_store_fine_succ";
    /// <summary>
    /// 购买高级物品
    /// </summary>
    public const string BUY_FAMILY_FINE    = "Buy_family_fine";
    /// <summary>
    /// 打开普通商店
    /// </summary>
    public const string OPEN_STORE_COMMON = "Open_store_common";
    /// <summary>
    /// This is the result counterpart of OPEN_STORE_COMMON, following the same "_succ" suffix
    /// pattern as the fine store.
    /// </summary>
    public const string OPEN_STORE_COMMON_SUCC = "Open_store_common_succ";
    /// <summary>
    /// 购买普通物品
    /// </summary>
    public const string BUY_FAMILY_COMMON  = "Buy_family_common";
    /// <summary>
    /// 膜拜雕像
    /// </summary>
    public const string CALL_ON_TEMPLE  = "Call_on_temple";
    /// <summary>
    /// 膜拜成功
    /// </summary>
    public const string TEMPLE_SUCC   = "Temple_succ";
    /// <summary>
    /// 点击管理按钮
    /// </summary>
    public const string CLICK_MANAGE_BUTTON = "Click_manage_button";
    /// <summary>
    /// 打开成员列表成功
    /// </summary>
    public const string OPEN_FAMILY_MEMBER_SUCC = "Open_family_member_succ";
    /// <summary>
    /// 点击军务按钮
    /// </summary>
    public const string CLICK_MILITARY_AFFAIRS = "Click_military_affairs";
    /// <summary>
    /// 打开审批列表成功
    /// </summary>
    public const string OPEN_FAMILY_AUDIT_SUCC = "Open_family_audit_succ";
    /// <summary>
    /// 通过申请加入战队
    /// </summary>
    public const string AGREED_TO_JOIN_FAMILY = "Agreed_to_join_family";
    /// <summary>
    /// 拒绝申请加入战队
    /// </summary>
    public const string REFUSED_TO_JOIN_FAMILY = "Refused_to_join_family";
    /// <summary>
    /// 全部拒绝
    /// </summary>
    public const string ALL_REFUSED_TO_JOIN_FAMILY = "All_refused_to_join_family";
    /// <summary>
    /// 设置族长成功
    /// </summary>
    public const string CHANGE_LEADER_SUCC = "Change_leader_succ";
    /// <summary>
    /// 打开动态成功
    /// </summary>
    public const string OPEN_DYNAMIC_SUCC = "Open_dynamic_succ";
    /// <summary>
    /// 打开副本窗口成功
    /// </summary>
    public const string GET_FUBEN_SUCC = "Get_fuben_succ";
    /// <summary>
    /// 请求打开组队窗口
    /// </summary>
    public const string OPEN_COPY_TEAM_WIN = "Open_copy_team_win";
    /// <summary>
    /// 刷新队伍
    /// </summary>
    public const string REFRESH_COPY_TEAM_WIN = "Refresh_copy_team_win";
    /// <summary>
    /// 请求某个队伍详情
    /// </summary>
    public const string GET_COPY_TEAM = "Get_copy_team";
    /// <summary>
    /// 请求打开说明界面
    /// </summary>
    public const string OPEN_COPY_EXPLAIN_WIN = "Open_copy_explain_win";
    /// <summary>
    /// 请求打开奖励界面
    /// </summary>
    public const string OPEN_COPY_REWARD_WIN = "Open_copy_reward_win";
    /// <summary>
    /// 创建队伍
    /// </summary>
    public const string CREATE_COPY_TEAM = "Create_copy_team";
    /// <summary>
    /// 加入队伍
    /// </summary>
    public const string JOIN_COPY_TEAM = "Join_copy_team";
    /// <summary>
    /// 离开队伍
    /// </summary>
    public const string OUT_COPY_TEAM = "Out_copy_team";
    /// <summary>
    /// 解散队伍
    /// </summary>
    public const string DISSOLUTION_COPY_TEAM  = "Dissolution_copy_team";
    /// <summary>
    /// 队伍进入战斗
    /// </summary>
    public const string COPY_TEAM_GO_FIGHT           = "Copy_team_go_fight";
    /// <summary>
    /// 获得战报数据
    /// </summary>
    public const string GET_FIGHT_DATA_SUCC = "Get_fight_data_succ";
    /// <summary>
    /// 根据type查询气泡状态
    /// </summary>
    public const string UPDATE_FLAG = "Update_flag";
    /// <summary>
    /// 点击活动
    /// </summary>
    public const string CLICK_ACTIVITY_BUTTON = "Click_activity_button";
    /// <summary>
    /// 获取珍珠列表
    /// </summary>
    public const string GET_DRAGON_LIST = "Get_dragon_list";
    /// <summary>
    /// 获取仓库信息
    /// </summary>
    public const string GET_STORE_HOUSE = "Get_store_house";
    /// <summary>
    /// 打开战队仓库分配界面
    /// </summary>
    public const string OPEN_WAREHOUSE_ALLOCATION = "Open_warehouse_allocation";
    /// <summary>
    /// 申请分配
    /// </summary>
    public const string JOIN_ALLOCATION = "Join_allocation";
    /// <summary>
    /// 修改申请分配数量
    /// </summary>
    public const string JOIN_ALLOCATION_NUM = "Join_allocation_num";
    /// <summary>
    /// 取消申请
    /// </summary>
    public const string CANCEL_ALLOCATION = "Cancel_allocation";
    /// <summary>
    /// 获取操作信息
    /// </summary>
    public const string GET_GIVE_DATA     = "Get_give_data";
    /// <summary>
    /// This message has no doc comment; what it carries is fixed only by its sender and listeners.
    /// </summary>
    public const string GET_ACTIVITY_TYPE = "Get_activity_type";
    /// <summary>
    /// 选中悬赏令
    /// </summary>
    public const string SELECT_ARMY_PATTERN_PART_ITEM = "Select_army_pattern_part_item";
    /// <summary>
    /// Unlike most entries in this class, this value mixes upper and lower case, so any listener
    /// must match it exactly as written.
    /// </summary>
    public const string INIT_ARMY_PATTERN_SUCCESS = "Init_Army_Pattern_success";
    /// <summary>
    /// This value is all lower case while most values here start with a capital letter; string
    /// matching is case-sensitive.
    /// </summary>
    public const string FAMILY_BUILD_UP_LEVEL_SUCCESS = "family_build_up_level_success";
    /// <summary>
    /// 战队幻境的队伍加入成功
    /// </summary>
    public const string TEAM_JOIN_SUCCEED = "TEAM_JOIN_SUCCEED";

    /// <summary>
    /// 战队幻境的窗口加载成功
    /// </summary>
    public const string OPEN_FAMILY_FUBEN_SUCCESS = "OpenFamilyFubenSuccess";

    /// <summary>
    /// 鼓舞成功
    /// </summary>
    public const string FUBEN_INSPIR_PROC_SUCCESS = "FubenInspirProcSuccess";

    /// <summary>
    /// 购买战斗次数成功
    /// </summary>
    public const string FUBEN_BUY_PROC_SUCCESS = "FubenBuyProcSuccess";

    /// <summary>
    /// 领取奖励成功
    /// </summary>
    public const string GET_FAMILY_FUBEN_REWARD_SUCCESS = "GetFamilyFubenRewardSuccess";

    /// <summary>
    /// 发起战斗成功
    /// </summary>
    public const string BEGIN_FAMILY_FUBEN_FIGHT_SUCCESS = "BeginFamilyFubenFightSuccess";

    /// <summary>
    /// 获取boss排行榜发送完毕
    /// </summary>
    public const string GET_FBOSS_TOP_SUCCESS = "GetFBossTopSuccess";
    /// <summary>
    /// Listeners must use this exact string, which does not follow the constant name.
    /// </summary>
    public const string CHECK_FUBEN_FIGHT_NUM = "Check_Fuben_Fuben_Num";

	/// <summary>
	/// 打开副本战报界面
	/// </summary>
	public const string COPY_FIGHT_CLOSE = "CopyFightClose";

	/// <summary>
	/// 打开副本奖池界面
	/// </summary>
	public const string COPY_REWARD_CLOSE = "CopyRewardClose";

	/// <summary>
	/// 打开副本排行窗口
	/// </summary>
	public const string COPY_RANK_CLOSE = "CopyRankClose";
}
