/*
 * Handles the socket side of the daily gift popup. It registers handlers for four replies, sends
 * the matching requests, and turns successful replies into notifications for the controller. Info
 * replies tag each entry's type, 1 for normal and 2 for luxury, before notifying. Award replies
 * look up the claimed day's rewards in Rewards, which the controller fills in CommitData, show
 * them, and pass the day on. Failed replies show the server message instead.
 */
using System.Collections.Generic;

public class ServiceGiftModel : Model
{
    private SocketManager mSocketManager;

    /// <summary>
    /// One reward list per shown row, set by the controller; the award handlers index it by day -
    /// 1.
    /// </summary>
    private List<List<ResourceValue>> mRewards;

    /// <summary>
    /// The last successful normal info list, also read by SevenDayAwardCanvas.
    /// </summary>
    private List<ServiceGiftVO> mServiceGifts;

    public ServiceGiftModel()
    {
        mSocketManager = SocketManager.GetInstance();
        mSocketManager.RegisterCallback(24, 5, new SocketCallback(OnNewServerInfo), true);
        mSocketManager.RegisterCallback(24, 6, new SocketCallback(OnNewServerAward), true);
        mSocketManager.RegisterCallback(24, 27, new SocketCallback(OnLuxuryInfo), true);
        mSocketManager.RegisterCallback(24, 28, new SocketCallback(OnLuxuryAward), true);
        mRewards = new List<List<ResourceValue>>();
    }

    private void OnLuxuryInfo(ASObject response, ASObject request)
    {
        ActionResult result = ObjectHelper.Get<ActionResult>(response["actionResult"]);
        if (result.result == 1)
        {
            List<ServiceGiftVO> serviceGifts = ObjectHelper.Get<List<ServiceGiftVO>>(response["dayAwardList"]);

            for (int i = 0; i < serviceGifts.Count; i++)
            {
                serviceGifts[i].type = 2;
            }
            NotifyAnObserver("LuxuryInfoResult", serviceGifts);
        }
        else
        {
            Alert.Show(result.msg, string.Empty, 1u);
        }
    }

    public void DoLuxuryInfoRequest()
    {
        mSocketManager.PushMessage(24, 27);
    }

    private void OnLuxuryAward(ASObject response, ASObject request)
    {
        // Award replies carry the result at the top level, not under actionResult.
        ActionResult result = ObjectHelper.Get<ActionResult>(response);
        if (result.result == 1)
        {
            int day = (int)request["day"];
            // Day 3 reads Rewards[2], so this depends on the shown rows having been built in day
            // order starting from day 1.
            List<ResourceValue> rewards = Rewards[day - 1];
            RewardPopup.Show(rewards);
            NotifyAnObserver("LuxuryAwardResult", day);
        }
        else
        {
            Alert.Show(result.msg, string.Empty, 1u);
        }
    }

    public void DoLuxuryAwardRequest(ASObject obj)
    {
        mSocketManager.PushMessage(24, 28, obj);
    }

    private void OnNewServerInfo(ASObject response, ASObject request)
    {
        // Replies whose request carries a type key are skipped without notifying anyone.
        if (request.ContainsKey("type"))
        {
            return;
        }
        ActionResult result = ObjectHelper.Get<ActionResult>(response["actionResult"]);
        if (result.result == 1)
        {
            mServiceGifts = ObjectHelper.Get<List<ServiceGiftVO>>(response["dayAwardList"]);
            for (int i = 0; i < mServiceGifts.Count; i++)
            {
                mServiceGifts[i].type = 1;
            }
            NotifyAnObserver("NewServerInfoResult", mServiceGifts);
        }
        else
        {
            Alert.Show(result.msg, string.Empty, 1u);
        }
    }

    public void DoNewServerInfoRequest()
    {
        mSocketManager.PushMessage(24, 5);
    }

    private void OnNewServerAward(ASObject response, ASObject request)
    {
        ActionResult result = ObjectHelper.Get<ActionResult>(response);
        if (result.result == 1)
        {
            int day = (int)request["day"];
            List<ResourceValue> rewards = Rewards[day - 1];
            RewardPopup.Show(rewards);
            NotifyAnObserver("NewServerAwardResult", day);
        }
        else
        {
            Alert.Show(result.msg, string.Empty, 1u);
        }
    }

    public void DoNewServerAwardRequest(ASObject obj)
    {
        mSocketManager.PushMessage(24, 6, obj);
    }

    public List<List<ResourceValue>> Rewards
    {
        get { return mRewards; }
        set { mRewards = value; }
    }

    public List<ServiceGiftVO> ServiceGifts
    {
        get { return mServiceGifts; }
        set { mServiceGifts = value; }
    }
}
