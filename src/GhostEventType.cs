using UnityEngine;
/// <summary>
/// 小精灵数据
/// </summary>
public class GhostEventType
{
	/// <summary>
	/// 获取小精灵列表
	/// </summary>
	public const string GET_GHOST_LIST_SUCCEED    = "get_ghost_list_succeed";
	/// <summary>
	/// 捕捉小精灵成功数据
	/// </summary>
	public const string CATCH_GHOST_SUCCEED   = "catch_ghost_succeed";
	/// <summary>
	/// 捕捉小精灵失败数据
	/// </summary>
	public const string CATCH_GHOST_FAILED    = "catch_ghost_failed";
	/// <summary>
	/// 刷新选择成功数据
	/// </summary>
	public const string REFRESH_CHOOSE_SUCCEED    = "refresh_choose_succeed";
	/// <summary>
	/// 打开兑换窗口成功
	/// </summary>
	public const string OPEN_EXCHANGE_SUCCEED   = "open_exchange_succeed";
	/// <summary>
	/// 灵兽兑换成功
	/// </summary>
	public const string GHOST_EXCHANGE_SUCCEED    = "ghost_exchange_succeed";
	/// <summary>
	/// 结束小精灵动画
	/// </summary>
	public const string FINISH_GHOST_EFFECT   = "fisish_ghost_effect";
	/// <summary>
	/// 结束小精灵过度动画
	/// </summary>
	public const string FINISH_GHOST_TARGET_EFFECT    = "finish_ghost_target_effect";
	/// <summary>
	/// 刷新兑换item
	/// </summary>
	public const string GHOST_REFRESH_EXCHANGE        = "ghost_refresh_exchange";
	/// <summary>
	/// 是否有可以兑换的item
	/// </summary>
	public const string HAS_CAN_EXCHANGE   = "has_can_exchange";

	/// <summary>
	/// 重置预言确定
	/// </summary>
	public const string CLICK_RESET_CATCH_CONFIRM   = "click_reset_catch_confirm";
	/// <summary>
	/// 重置预言成功
	/// </summary>
	public const string RESET_CATCH_SUCCEED   = "reset_catch_succeed";
	/// <summary>
	/// 预言一键四次
	/// </summary>
	public const string ONE_KEY_CATCH_SUCCEED   = "one_key_catch_succeed";
}
