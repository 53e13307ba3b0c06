/*
 * Sends the daily-task, score-chest and achievement requests (45,1 to 45,5) and turns each
 * successful reply into an observer notice; a failed actionResult changes nothing and notifies
 * nothing. The two list replies rebuild their list and recompute the matching claimable flag
 * through HasFinished. The award replies notify with the id read from the request, not from the
 * response. UpdateFlag raises a flag from a server push without any list, so a flag can be true
 * before its list has arrived.
 */
using System.Collections.Generic;

/// <summary>
/// Daily tasks, activity-score chests and achievements (module "BecomeStrong"). Commands 45,1-5.
/// </summary>
public class BecomeStrongModel : Model
{
    private SocketManager mSocketManager;
    /// <summary>
    /// Kept between calls, unlike the daily task list, so GetAchievemenList can return it later. It
    /// is replaced on each achievement reply.
    /// </summary>
    private ListCollection mAchievementList;

    /// <summary>
    /// Set when a task or achievement can be claimed (from the lists or the server's notice push);
    /// the screen clears them when it removes its badges.
    /// </summary>
    public bool isHasCompletedDayTask;
    public bool isHasCompletedAchievement;

    public BecomeStrongModel()
    {
        mSocketManager = SocketManager.GetInstance();
        mSocketManager.RegisterCallback(45, 1, OnGetTaskInfo, true);
        mSocketManager.RegisterCallback(45, 2, OnGetTaskAward, true);
        mSocketManager.RegisterCallback(45, 3, OnGetScoreAward, true);
        mSocketManager.RegisterCallback(45, 4, OnGetAchievementInfo, true);
        mSocketManager.RegisterCallback(45, 5, OnGetAchievementAward, true);
    }

    private void OnGetTaskInfo(ASObject response, ASObject request)
    {
        if (ActionResult.Check(response["actionResult"], ActionResult.Type.LABEL))
        {
            EverydayTaskValue vo = new EverydayTaskValue();
            // A reply without a score shows 0.
            vo.score = response.ContainsKey("score") ? System.Convert.ToInt32(response["score"]) : 0;
            vo.list_task = new ListCollection(ObjectHelper.Get<List<List_taskValue>>(response["list_task"]));
            vo.list_score = new ListCollection(ObjectHelper.Get<List<List_scoreValue>>(response["list_score"]));
            // This overwrites the flag, so a list with no entry at finish 1 clears a flag that
            // UpdateFlag set earlier.
            isHasCompletedDayTask = HasFinished(vo.list_task);
            NotifyAnObserver(BecomeStrongEventType.GET_EVERYDAY_TASK_SUCC, vo);
        }
    }

    private void OnGetTaskAward(ASObject response, ASObject request)
    {
        if (ActionResult.Check(response["actionResult"], ActionResult.Type.LABEL))
        {
            // The id comes from the request this reply answers, which tells the screen which task
            // was claimed. The flags are not changed here.
            NotifyAnObserver(BecomeStrongEventType.ACTIVE_GENERAL_AWARD_SUCC, request["id"]);
        }
    }

    private void OnGetScoreAward(ASObject response, ASObject request)
    {
        if (ActionResult.Check(response["actionResult"], ActionResult.Type.LABEL))
        {
            // The screen looks the chest's rewards up by this id.
            NotifyAnObserver(BecomeStrongEventType.ACTIVE_RECEIVE_AWARD_SUCC, request["id"]);
        }
    }

    private void OnGetAchievementInfo(ASObject response, ASObject request)
    {
        if (ActionResult.Check(response["actionResult"], ActionResult.Type.LABEL))
        {
            mAchievementList = new ListCollection(ObjectHelper.Get<List<List_taskValue>>(response["listvo"]));
            // Recomputed from the full list, so claiming the last finished achievement and then
            // fetching the list again clears the flag.
            isHasCompletedAchievement = HasFinished(mAchievementList);
            NotifyAnObserver(BecomeStrongEventType.GET_ACHIEVEMENT_SUCC, mAchievementList);
        }
    }

    private void OnGetAchievementAward(ASObject response, ASObject request)
    {
        if (ActionResult.Check(response["actionResult"], ActionResult.Type.LABEL))
        {
            NotifyAnObserver(BecomeStrongEventType.ACTIVE_ACHIEVEMENT_AWARD_SUCC, request["id"]);
        }
    }

    /// <summary>
    /// finish 1 means done but not claimed yet (0 = in progress, 2 = claimed).
    /// </summary>
    private bool HasFinished(ListCollection list)
    {
        // Returns at the first entry with finish 1, and an empty list gives false. Every entry
        // must be a List_taskValue; otherwise the cast yields null and reading finish throws.
        for (int i = 0; i < list.Count; i++)
        {
            if ((list[i] as List_taskValue).finish == 1)
            {
                return true;
            }
        }
        return false;
    }

    public void DoGetTaskInfo()
    {
        mSocketManager.PushMessage(45, 1);
    }

    public void DoGetTaskAward(int id)
    {
        ASObject request = new ASObject();
        request["id"] = id;
        mSocketManager.PushMessage(45, 2, request);
    }

    public void DoGetScoreAward(int id)
    {
        ASObject request = new ASObject();
        request["id"] = id;
        mSocketManager.PushMessage(45, 3, request);
    }

    public void DoGetAchievementInfo()
    {
        mSocketManager.PushMessage(45, 4);
    }

    public void DoGetAchievementAward(int id)
    {
        ASObject request = new ASObject();
        request["id"] = id;
        mSocketManager.PushMessage(45, 5, request);
    }

    /// <summary>
    /// Null until the first achievement reply.
    /// </summary>
    public ListCollection GetAchievemenList()
    {
        return mAchievementList;
    }

    /// <summary>
    /// Called for the server's "task_achievement"/"task_everyday" notices: flag is "achievement"
    /// or "everyday".
    /// </summary>
    public void UpdateFlag(string flag)
    {
        // Any other text changes neither flag, but UPDATE_FLAG is still sent with it.
        if (flag == "achievement")
        {
            isHasCompletedAchievement = true;
        }
        else if (flag == "everyday")
        {
            isHasCompletedDayTask = true;
        }
        NotifyAnObserver(BecomeStrongEventType.UPDATE_FLAG, flag);
    }
}
