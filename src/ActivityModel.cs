/// <summary>
/// Requests diamond battle info over the socket and forwards successful replies to observers.
/// DoGetDiamondBattleInfoRequest sends message 39/1 with an activity flag. The callback registered
/// in the constructor decodes the reply and publishes it under one of two notification names,
/// chosen by openType.
/// </summary>
public class ActivityModel : Model
{
    private SocketManager mSocket;


    public int openType;
    public ActivityModel()
    {
        mSocket = SocketManager.GetInstance();
        mSocket.RegisterCallback(39, 1, new SocketCallback(GetDiamondBattleInfoCallback), true);
        openType = 0;

    }

    void GetDiamondBattleInfoCallback(ASObject response, ASObject request)
    {
        // Replies are handled only when their request carried the activity key; other traffic on
        // message 39/1 is skipped.
        if (!request.ContainsKey("activity"))
        {
            return;
        }
        ActionResult actionResult = ObjectHelper.Get<ActionResult>(response["actionResult"]);
        if (ActionResult.Check(actionResult, false))
        {
            DiamondBattleInfoValue value = ObjectHelper.Get<DiamondBattleInfoValue>(response);
            // An openType of 0 notifies activityDiamond and any other value notifies
            // activityDiamondToChart. The field is public, so it must be set before the reply
            // arrives.
            if (openType == 0)
            {
                NotifyAnObserver("activityDiamond", value);
            }
            else
            {
                NotifyAnObserver("activityDiamondToChart", value);
            }

        }
    }


    public void DoGetDiamondBattleInfoRequest()
    {
        ASObject request = new ASObject();
        request["activity"] = 1;
        mSocket.PushMessage(39, 1, request);
    }

}
