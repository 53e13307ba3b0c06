/// <summary>
/// 高级月卡ItemValue
/// </summary>
public class SpecialMonthCardItemValue
{
	/// <summary>
	/// XML配置
	/// </summary>
	public object xml;

	/// <summary>
	/// 状态  0 不可领取，1 可领取, 2 已领
	/// </summary>
	public int status;

	/// <summary>
	/// id 等级 / 天数
	/// </summary>
	public int id;
}
