/// <summary>
/// Wraps the two daily red packet socket messages, command 24 with codes 58 and 59. The list
/// callback checks the nested actionResult, stores the whole response as OpenDayRedPacketListValue
/// and notifies observers with it. The claim callback checks the response itself and, on success,
/// notifies with the request object, so observers get back the activity_id and day they sent. Only
/// successes reach observers.
/// </summary>
public class DayRedPacketModel : Model
{
    private SocketManager mSocketManager;
    private OpenDayRedPacketListValue mOpenDayRedPacketListValue;
    public DayRedPacketModel()
    {
        mSocketManager = SocketManager.GetInstance();
        mSocketManager.RegisterCallback(24, 58, OpenDayRedPacketCallback);
			mSocketManager.RegisterCallback(24,59,GetDayRedPacketCallback);
    }
    /// <summary>
    /// 打开每日红包界面-获取红包界面信息
    /// </summary>
    public void DoOpenDayRedPacketList(int activity_id)
    {

        ASObject _value = new ASObject();
        _value["activity_id"] = activity_id;
        mSocketManager.PushMessage(24,58,_value);
    }

    private void OpenDayRedPacketCallback(ASObject response, ASObject request)
    {
        if (ActionResult.Check(response["actionResult"], ActionResult.Type.LABEL))
        {
            mOpenDayRedPacketListValue = ObjectHelper.Get<OpenDayRedPacketListValue>(response);
            NotifyAnObserver(DayRedPacketType.ON_OPEN_DAY_RED_PACKET_LIST_SUCCEED, mOpenDayRedPacketListValue);
        }
    }

    /// <summary>
    /// 领取某天的红包
    /// </summary>
    public void DoGetDayRedPacketList(int activity_id, int day)
    {
        ASObject _value = new ASObject();
        _value["activity_id"] = activity_id;
        _value["day"] = day;
        mSocketManager.PushMessage(24, 59, _value);
    }

    private void GetDayRedPacketCallback(ASObject response, ASObject request)
    {
        if (ActionResult.Check(response, ActionResult.Type.LABEL))
        {
            NotifyAnObserver(DayRedPacketType.ON_GET_DAY_RED_PACKET_LIST_SUCCEED, request);
        }
    }
    public OpenDayRedPacketListValue OpenDayRedPacketListValue
    {
        get { return mOpenDayRedPacketListValue; }
    }
}
