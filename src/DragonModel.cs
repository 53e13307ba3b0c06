/*
 * Handles the dragon screen's server traffic. The constructor registers handlers for three socket
 * responses, the request methods send the matching messages, and the handlers turn replies into
 * observer notifications. Breakdown results travel in the notification itself, while recast
 * results are stored in Rewards and Gold for listeners to read. Callers set IsStart and Item
 * before DoStartRecastRequest, because the recast handler uses them to pick the notification and
 * to finish the reward list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DragonModel : Model
{
    private SocketManager mSocketManager;

    private List<ResourceValue> mRewards;

    private int mGold;

    /// <summary>
    /// 0 marks the pending recast request as a preview; any other value marks a confirmed recast.
    /// It is set through IsStart.
    /// </summary>
    private int mIsStart;
    /// <summary>
    /// The item being recast, appended last to the recast rewards.
    /// </summary>
    private ResourceValue mItem;

    public DragonModel()
    {
        mSocketManager = SocketManager.GetInstance();
        mSocketManager.RegisterCallback(26, 1, OnSmeltList, true);
        mSocketManager.RegisterCallback(26, 3, OnStartSmelt, true);//分解
        mSocketManager.RegisterCallback(26, 4, OnStartRecast, true);//重铸
    }

    private void OnSmeltList(ASObject response, ASObject request)
    {

    }

    public void DoSmeltListRequest()
    {
        mSocketManager.PushMessage(26, 1);
    }

    /// <summary>
    /// 分解处理.
    /// </summary>
    /// <param name="response">Response.</param>
    /// <param name="request">Request.</param>
    private void OnStartSmelt(ASObject response, ASObject request)
    {
        var result = ObjectHelper.Get<ActionResult>(response["actionResult"]);
        // On success the reward list goes to StartSmeltResult observers. On failure a message is
        // shown only when the parsed status is 0.
        if (ActionResult.Check(response["actionResult"], false))
        {
            List<ResourceValue> reward = ObjectHelper.Get<List<ResourceValue>>(response["reward_info"]);
            NotifyAnObserver("StartSmeltResult", reward);
        }
        else if (result.status == 0)
        {
            LabelAlert.Show(result.msg);
        }
    }

    /// <summary>
    /// 分解发起请求.
    /// </summary>
    /// <param name="obj">Object.</param>
    public void DoStartSmeltRequest(ASObject obj)
    {
        mSocketManager.PushMessage(26, 3, obj);
    }

    /// <summary>
    /// 重铸处理.
    /// </summary>
    /// <param name="response">Response.</param>
    /// <param name="request">Request.</param>
    private void OnStartRecast(ASObject response, ASObject request)
    {
        if (ActionResult.Check(response["actionResult"], true))
        {
            List<ResourceValue> reward = ObjectHelper.Get<List<ResourceValue>>(response["reward_info"]);
            // A new list is built for each response, so a list that readers obtained earlier is
            // not changed.
            mRewards = new List<ResourceValue>();
            for (int i = 0; i < reward.Count; i++)
            {
                // Entries with bid 9 are relabelled with ctype "resource" before being stored.
                if (reward[i].bid == 9)
                {
                    reward[i].ctype = "resource";
                }
                mRewards.Add(reward[i]);
            }
            // The item stored through Item is appended after the server rewards, so it is listed
            // with them.
            mRewards.Add(mItem);
            mGold = (int)response["gold"];
            // Neither notification carries data; listeners read Rewards and Gold.
            // StartRecastResult feeds DragonRecastController's preview, and IsStartRecastResult
            // feeds DragonController's result popup.
            if (mIsStart == 0)
            {
                NotifyAnObserver("StartRecastResult", null);
            }
            else
            {
                NotifyAnObserver("IsStartRecastResult", null);
            }
        }
    }

    /// <summary>
    /// 重铸发起请求.
    /// </summary>
    /// <param name="obj">Object.</param>
    public void DoStartRecastRequest(ASObject obj)
    {
        mSocketManager.PushMessage(26, 4, obj);
    }
    public List<ResourceValue> Rewards
    {
        get { return mRewards; }
        set
        {
            mRewards = value;
        }
    }
    public int Gold
    {
        get
        {
            return mGold;
        }
    }
    public int IsStart
    {
        set
        {
            mIsStart = value;
        }
    }
    public ResourceValue Item
    {
        set
        {
            mItem = value;
        }
    }

}
