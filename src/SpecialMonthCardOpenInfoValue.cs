/// <summary>
/// 打开高级月卡获取的数据封装类
/// </summary>
public class SpecialMonthCardOpenInfoValue
{
	/// <summary>
	/// 操作状态
	/// </summary>
	public ActionResult actionResult;

	/// <summary>
	/// 购买成功 记录购买第几天 还未购买显示为0
	/// </summary>
	public int day;

	/// <summary>
	/// lv领取信息 返回逗号分割的以领取等级
	/// </summary>
	public string lv_award;

	/// <summary>
	/// day领取信息 返回逗号分割的以领取天数
	/// </summary>
	public string day_award;
}
