/// <summary>
/// Row value for the DayScore list, pairing one task with the snapshot's xys count.
/// </summary>
public class GodWishingDayWishItemValue
{
    public int xys;
    public GodWisherListTwoValue info;
}
