/// <summary>
/// Festival activity screen: 24,66 asks for the reward rows, 24,67 claims the row of a templeId.
/// </summary>
public class FestivalActivityModel : Model
{
    private SocketManager mSocketManager;

    public FestivalActivityModel()
    {
        mSocketManager = SocketManager.GetInstance();
        mSocketManager.RegisterCallback(24, 66, OnGetFestivalActivityList);
        mSocketManager.RegisterCallback(24, 67, OnGetFestivalActivityReward);
    }

    public void DoGetFestivalActivityListRequest()
    {
        mSocketManager.PushMessage(24, 66, new ASObject());
    }

    public void DoGetFestivalActivityRewardRequest(string templeId)
    {
        ASObject request = new ASObject();
        request["templeId"] = templeId;
        mSocketManager.PushMessage(24, 67, request);
    }

    private void OnGetFestivalActivityList(ASObject response, ASObject request)
    {
        if (ActionResult.Check(response["actionResult"]))
        {
            NotifyAnObserver("GetFestivalActivityListResult", ObjectHelper.Get<FestivalActivityVO>(response));
        }
    }

    private void OnGetFestivalActivityReward(ASObject response, ASObject request)
    {
        if (ActionResult.Check(response["actionResult"], true))
        {
            // Observers mark the row of the claimed templeId, read back from the request.
            NotifyAnObserver("GetFestivalActivityRewardResult", request["templeId"]);
        }
    }
}
