using Game.UI;
using Wp;

/// <summary>
/// The seven-day event (module "SevenDay"): one day's rows of a type (28,1: type 1 login and top-up rows, type 2 target
/// rows; CityModel sends the same request for its red dot) and the claim of a finished row (28,2).
/// </summary>
public class SevenDayModel : Model
{
    private SocketManager mSocketManager;

    public SevenDayModel()
    {
        mSocketManager = SocketManager.GetInstance();
        mSocketManager.RegisterCallback((int)SocketType.WORK, (int)WorkSignal.SevenDayInfoRequest, OnSevenDayInfo);
        mSocketManager.RegisterCallback((int)SocketType.WORK, (int)WorkSignal.SevenDayRewardRequest, OnSevenDayReward);
    }

    /// <summary>
    /// Asks for the rows of the day and type; the reply gives "info" (SevenDayInfoItemVO: id, num, finish).
    /// </summary>
    public void DoSevenDayInfoRequest(int type, int day)
    {
        ASObject obj = new ASObject();
        obj["type"] = type;
        obj["day"] = day;
        mSocketManager.PushMessage((int)SocketType.WORK, (int)WorkSignal.SevenDayInfoRequest, obj);
    }

    private void OnSevenDayInfo(ASObject response, ASObject request)
    {
        // No alert: a result of 0 is also how the server tells CityModel the event is not running.
        if (ActionResult.Check(response["actionResult"]))
        {
            SevenDayInfoVO vo = ObjectHelper.Get<SevenDayInfoVO>(response);
            vo.type = (int)request["type"];
            NotifyAnObserver("SevenDayInfoResult", vo);
        }
    }

    /// <summary>
    /// Claims the row id of the type.
    /// </summary>
    public void DoSevenDayRewardRequest(int type, int id)
    {
        ASObject obj = new ASObject();
        obj["type"] = type;
        obj["id"] = id;
        mSocketManager.PushMessage((int)SocketType.WORK, (int)WorkSignal.SevenDayRewardRequest, obj);
    }

    private void OnSevenDayReward(ASObject response, ASObject request)
    {
        if (ActionResult.Check(response["actionResult"], true))
        {
            NotifyAnObserver("SevenDayRewardResult", request["id"]);
        }
    }
}
