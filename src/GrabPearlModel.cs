using System.Collections.Generic;

/// <summary>
/// Grab Pearl (guild dragon-ball raids): rival guild pages, own crew, hired crew members.
/// 50,1 opens a page of the raid info, 50,2 summons (pays for) a crew member. The raid screens
/// read the last info through the static fields.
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
    /// The player's own row in the crew list.
    /// </summary>
    public static MyCrewInfoValue mine;

    private SocketManager mSocketManager;

    public GrabPearlModel()
    {
        mSocketManager = SocketManager.GetInstance();
        mSocketManager.RegisterCallback(50, 1, OnGetGrabGradonInfo, true);
        mSocketManager.RegisterCallback(50, 2, OnGrabTeamBuy, true);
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
}
