using System.Collections.Generic;

/// <summary>
/// Grab Pearl (guild dragon-ball raids): rival guild pages, own crew, hired crew members.
/// 50,1 opens a page of the raid info, 50,2 summons (pays for) a crew member, 50,3 sends the crew
/// (its fight_ids) on the raid, whose team fight is then played by its battle_key, 50,4 asks for the
/// raid log. The raid screens read the last info through the static fields.
/// </summary>
public class GrabPearlModel : Model
{
    /// <summary>
    /// Family ids of the guilds that raided the player's guild.
    /// </summary>
    public static List<int> hostile_list = new List<int>();
    /// <summary>
    /// Resource id of the dragon ball that is raided (icon "daoju_" + id).
    /// </summary>
    public static int dragon_type;
    /// <summary>
    /// The player's own row, taken out of the crew list (the crew builder puts it in slot 0).
    /// </summary>
    public static MyCrewInfoValue mine;

    private SocketManager mSocketManager;

    public GrabPearlModel()
    {
        mSocketManager = SocketManager.GetInstance();
        mSocketManager.RegisterCallback(50, 1, OnGetGrabGradonInfo, true);
        mSocketManager.RegisterCallback(50, 2, OnGrabTeamBuy, true);
        mSocketManager.RegisterCallback(50, 3, OnGoPlay, true);
        mSocketManager.RegisterCallback(50, 4, OnGetGrabLog, true);
    }

    private void OnGetGrabGradonInfo(ASObject response, ASObject request)
    {
        if (ActionResult.Check(response["actionResult"], ActionResult.Type.LABEL))
        {
            GrabPearlValue value = ObjectHelper.Get<GrabPearlValue>(response);
            if (value.hostile_list != null)
            {
                hostile_list = value.hostile_list;
            }
            if (response.ContainsKey("dragon_type"))
            {
                dragon_type = (int)response["dragon_type"];
            }
            if (value.crew_list != null)
            {
                int userId = GlobalModel.GetUser().id;
                for (int i = 0; i < value.crew_list.Count; i++)
                {
                    if (value.crew_list[i].user_id == userId)
                    {
                        mine = value.crew_list[i];
                        value.crew_list.RemoveAt(i);
                        break;
                    }
                }
            }
            NotifyAnObserver(GrabPearlEventType.GET_GRAB_GRADON_INFO, value);
        }
    }

    private void OnGrabTeamBuy(ASObject response, ASObject request)
    {
        if (ActionResult.Check(response["actionResult"], ActionResult.Type.LABEL))
        {
            LabelAlert.Show("召喚成功");
            // Observers find the hired member by the request's cuser_id.
            NotifyAnObserver(GrabPearlEventType.GRABTEAM_BUY_RESULT, request);
        }
    }

    private void OnGoPlay(ASObject response, ASObject request)
    {
        if (ActionResult.Check(response["actionResult"], ActionResult.Type.LABEL))
        {
            // The raid is a team fight computed by the server; observers play it by its battle_key.
            NotifyAnObserver(GrabPearlEventType.OPEN_FIGHT, response["battle_key"].ToString());
        }
    }

    private void OnGetGrabLog(ASObject response, ASObject request)
    {
        if (ActionResult.Check(response["actionResult"], ActionResult.Type.LABEL))
        {
            ListCollection list = new ListCollection(ObjectHelper.Get<List<GrabLogValue>>(response["listVO"]));
            NotifyAnObserver(GrabPearlEventType.OPEN_LOG, list);
        }
    }

    public void DoGetGrabGradonInfo(int page)
    {
        ASObject request = new ASObject();
        request["page"] = page;
        mSocketManager.PushMessage(50, 1, request);
    }

    /// <summary>
    /// obj holds "cuser_id", the crew member to summon.
    /// </summary>
    public void DoGrabTeamBuyRequest(ASObject obj)
    {
        mSocketManager.PushMessage(50, 2, obj);
    }

    /// <summary>
    /// obj holds "fight_ids", the crew's user ids joined with "|" (GrabTeamWin "Go_play").
    /// </summary>
    public void DoGoPlayRequest(ASObject obj)
    {
        mSocketManager.PushMessage(50, 3, obj);
    }

    public void DoGetGrabLogRequest()
    {
        mSocketManager.PushMessage(50, 4, null);
    }
}
