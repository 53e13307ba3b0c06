/// <summary>
/// templeId values of the festival activity items, which pick the art of the item.
/// </summary>
public static class FestivalActivityEventType
{
    public const string XY_SEVEN_A1 = "XY_SEVEN_A1";
    public const string XY_SEVEN_A2 = "XY_SEVEN_A2";
    public const string XY_SEVEN_A3 = "XY_SEVEN_A3";
}
