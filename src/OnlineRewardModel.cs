/*
 * Wraps socket command 23 for online rewards. Subcommand 1 fetches the award list and caches its
 * awards. Subcommand 2 claims an award. The claim callback shows the cached awards, so a list
 * fetch must come before a claim. After a claim, the model either re-fetches the list or reports
 * that all awards are done.
 */
using System.Collections.Generic;
using UnityEngine;

public class OnlineRewardModel : Model
{
    private SocketManager mSocketManager;
    private List<ResourceValue> mReward;

    public OnlineRewardModel() : base()
    {
        mSocketManager = SocketManager.GetInstance();
        mSocketManager.RegisterCallback(23, 1, OnGetOnlineAwardList);
        mSocketManager.RegisterCallback(23, 2, OnGetOnlineAwardGive);
    }

    private void OnGetOnlineAwardList(ASObject response, ASObject request)
    {
        ActionResult result = ObjectHelper.Get<ActionResult>(response["actionResult"]);

        if (result.result == 1)
        {
            OnlineRewardVO data = ObjectHelper.Get<OnlineRewardVO>(response["awardList"]);

            // Cached so that the claim callback can show these awards in the reward popup.
            mReward = data.online_award;

            NotifyAnObserver("GetOnlineAwardListResult", data);
        }
        else
        {
            Alert.Show(result.msg);
        }
    }

    public void DoGetOnlineAwardListRequest()
    {
        mSocketManager.PushMessage(23, 1);
    }

    private void OnGetOnlineAwardGive(ASObject response, ASObject request)
    {
        // Unlike the list reply, the result here is read from the whole response.
        ActionResult result = ObjectHelper.Get<ActionResult>(response);

        if (result.result == 1)
        {
            RewardPopup.Show(mReward);

            int mOnlineRewardNum = XmlModel.GetAll<XmlOnlineReward>().Count;
            // Compares the claimed id with the number of configured rewards. For example, with 5
            // configured, claiming id 3 re-fetches the list, while id 5 notifies observers with
            // null.
            if ((int)request["id"] < mOnlineRewardNum)
            {
                DoGetOnlineAwardListRequest();
            }
            else
            {
                NotifyAnObserver("GetOnlineAwardGiveResult", null);
            }

            NavigationHelper.RemoveFlag("OnlineReward");
        }
        else
        {
            Alert.Show(result.msg);
        }
    }

    public void DoGetOnlineAwardGiveRequest(ASObject obj)
    {
        mSocketManager.PushMessage(23, 2, obj);
    }
}
