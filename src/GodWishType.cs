/// <summary>
/// Tabs of the wishing event.
/// </summary>
public enum GodWishType
{
    GodWishing,
    DayPay,
    DayConsume,
    DayScore,
    Exchange,
}
