/// <summary>
/// Tabs of the wishing event; the number is the type GodWishingModel.DoGetGodList sends (1 shrine, 2 top-up,
/// 3 spending, 4 shop exchange).
/// </summary>
public enum GodWishType
{
    GodWishing = 1,
    DayPay = 2,
    DayConsume = 3,
    DayScore = 5,
    Exchange = 4,
}
