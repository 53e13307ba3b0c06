/// <summary>
/// Observer keys shared by DayRedPacketModel notifications and DayRedPacketController
/// subscriptions.
/// </summary>
public class DayRedPacketType
{
    public const string ON_OPEN_DAY_RED_PACKET_LIST_SUCCEED = "OnOpenDayRedPacketListSucceed";
	public const string ON_GET_DAY_RED_PACKET_LIST_SUCCEED = "OnGetDayRedPacketListSucceed";
}
