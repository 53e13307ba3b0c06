/// <summary>
/// Wraps the three socket actions of the dragon event: fetching state, challenging, and buying
/// attempts. Each Do method pushes a request. The constructor registers one handler per action, and
/// each handler checks the action result, converts listvo into a VO and notifies observers under
/// the string constants at the bottom.
/// </summary>
public class DragonQuestModel : Model
{
    private const int USER_DRAGON_EVENT = 17;
    private const int GET_USER_DRAGON_ACTION = 9;
    private const int CHALLENGE_ACTION = 10;
    private const int BUY_TIMES_ACTION = 11;

    private SocketManager mSocketManager;

    public DragonQuestModel()
    {
        mSocketManager = SocketManager.GetInstance();
        mSocketManager.RegisterCallback(USER_DRAGON_EVENT, GET_USER_DRAGON_ACTION, OnGetUserDragon, true);
        mSocketManager.RegisterCallback(USER_DRAGON_EVENT, CHALLENGE_ACTION, OnChallengeUserDragon, true);
        mSocketManager.RegisterCallback(USER_DRAGON_EVENT, BUY_TIMES_ACTION, OnBuyUserDragon, true);
    }

    //推送
    public void DoGetUserDragon()
    {
        mSocketManager.PushMessage(USER_DRAGON_EVENT, GET_USER_DRAGON_ACTION, null);
    }

    private void OnGetUserDragon(ASObject response, ASObject request)
    {
        if (ActionResult.Check(response["actionResult"]))
        {
            UserDragonListVO vo = ObjectHelper.Get<UserDragonListVO>(response["listvo"]);
            NotifyAnObserver(GET_USER_DRAGON_SUCCESS, vo);
        }
    }

    public void DoChallengeUserDragon(int batch)
    {
        ASObject par = new ASObject();
        par["batch"] = batch;
        mSocketManager.PushMessage(USER_DRAGON_EVENT, CHALLENGE_ACTION, par);
    }

    private void OnChallengeUserDragon(ASObject response, ASObject request)
    {
        ActionResult ar = ObjectHelper.Get<ActionResult>(response["actionResult"]);
        if (ActionResult.Check(response["actionResult"], false))
        {
            UserDragonRewardVO vo = ObjectHelper.Get<UserDragonRewardVO>(response["listvo"]);
            // batch is taken from the request that produced this reply, so observers can tell a
            // single hit from a one-click challenge.
            vo.batch = (int)request["batch"];
            NotifyAnObserver(CHALLENGE_USER_DRAGON_SUCCESS, vo);
        }
    }

    //購買挑戰次數
    public void DoBuyUserDragon()
    {
        mSocketManager.PushMessage(USER_DRAGON_EVENT, BUY_TIMES_ACTION, null);
    }


    private void OnBuyUserDragon(ASObject response, ASObject request)
    {

        if (ActionResult.Check(response["actionResult"]))
        {

            UserDragonListVO vo = ObjectHelper.Get<UserDragonListVO>(response["listvo"]);
            // Sets the same THE_DRAGON_KING icon flag the controller uses, 0 below 5 attempts,
            // then reports the new state as a fetch so observers redraw from it.
            if (vo.nctime < 5)
                GlobalModel.GetUser().ext_icon[UserExtIconType.THE_DRAGON_KING] = 0;
            else
                GlobalModel.GetUser().ext_icon[UserExtIconType.THE_DRAGON_KING] = 1;
            NotifyAnObserver(GET_USER_DRAGON_SUCCESS, vo);
        }
    }

    //龍神
    public const string GET_USER_DRAGON_SUCCESS = "GetUserDragonSuccess";
    public const string CHALLENGE_USER_DRAGON_SUCCESS = "ChallengeUserDragonSuccess";
}
