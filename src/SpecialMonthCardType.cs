/// <summary>
/// 高级月卡类型
/// </summary>
public class SpecialMonthCardType
{
	// 打开高级月卡成功
	public const string ON_OPEN_SPECIAL_MONTH_CARD_SUCCEED = "OnOpenSpecialMonthCardSucceed";
	// 领取高级月卡成功
	public const string ON_GET_SPECIAL_MONTH_CARD_SUCCEED = "OnGetSpecialMonthCardSucceed";
	// 购买高级月卡成功
	public const string ON_BUY_SPECIAL_MONTH_CARD_SUCCEED = "OnBuySpecialMonthCardSucceed";
}
