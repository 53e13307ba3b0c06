using UnityEngine;

/// <summary>
/// These are the main-city message names. UPDATE_FLAG here is "UpdateFlag", which differs from the
/// "Update_flag" value used by the guild and daily-task classes.
/// </summary>
public class CityEventType
{
    /// <summary>
    /// 更新模块显现状态
    /// </summary>
    public const string UPDATE_VISIBLE = "UpdateVisible";

    /// <summary>
    /// 更新模块可用状态
    /// </summary>
    public const string UPDATE_ENABLE = "UpdateEnable";

    /// <summary>
    /// 更新模块气泡状态
    /// </summary>
    public const string UPDATE_FLAG = "UpdateFlag";

    /// <summary>
    /// 更新
    /// </summary>
    public const string UPDATE_TIME = "UpdateTime";

    /// <summary>
    /// 设置new标签的可见性
    /// </summary>
    public const string UPDATE_NEW = "UpdateNew";

    /// <summary>
    /// 显示招募
    /// </summary>
    public const string SHOW_INVITE = "ShowInvite";

    /// <summary>
    /// 隐藏招募
    /// </summary>
    public const string HIDE_INVITE = "HideInvite";

    /// <summary>
    /// The constant name says INIT, but the value is "ShowMonster"; listeners must use the value,
    /// not the name.
    /// </summary>
    public const string INIT_MONSTER  = "ShowMonster";
    /// <summary>
    /// This is part of the city monster set; it has no doc comment.
    /// </summary>
    public const string HUNT_MONSTER  = "HuntMonster";
    /// <summary>
    /// Has no doc comment; this is the activity display for heroes in the city.
    /// </summary>
    public const string HERO_SHOW_ACTIVITY = "HeroShowActivity";
    /// <summary>
    /// This is the level variant of HERO_SHOW_ACTIVITY, with a distinct value.
    /// </summary>
    public const string HERO_SHOW_ACTIVITY_LEVEL = "HeroShowActivityLevel";
    /// <summary>
    /// This is the boss counterpart of INIT_MONSTER; here the value does follow the constant name.
    /// </summary>
    public const string INIT_MONSTER_BOSS = "InitMonsterBoss";
    /// <summary>
    /// The value is the boss counterpart of INIT_MONSTER's value, "ShowMonster".
    /// </summary>
    public const string SHOW_MONSTER_BOSS     = "ShowMonsterBoss";

    /// <summary>
    /// 显示箭头
    /// </summary>
    public const string SHOW_GUIDE_ARROW = "ShowGuideArrow";

    /// <summary>
    /// 隐藏箭头
    /// </summary>
    public const string HIDE_GUIDE_ARROW = "HideGuideArrow";

    /// <summary>
    /// 显示城市里的活动入口
    /// </summary>
    public const string SHOW_CITY_ACTIVE  = "ShowCityActive";

    /// <summary>
    /// 隐藏城市里的活动入口
    /// </summary>
    public const string HIDE_CITY_ACTIVE = "HideCityActive";

    /// <summary>
    /// （后台）获得邀请剩余次数成功
    /// </summary>
    public const string GET_INVITE_TIMES_SUCCEED = "GetInviteTimesSucceed";

    /// <summary>
    /// 显示升级特效
    /// </summary>
    public const string SHOW_LEVEL_UP = "ShowLevelUp";

    /// <summary>
    /// 显示升级挂起可以点击的小手
    /// </summary>
    public const string SHOW_HAND_UP = "ShowHandUp";


    /// <summary>
    /// 关闭行军界面，并且升级明细界面
    /// </summary>
    public const string SHOW_MODULE_AND_HIDE_HAND_UP = "ShowModuleAndHideHandUp";
}
