/*
 * Holds the client's copy of the gathering state and talks to the server through SocketManager
 * with codes 24/47, 24/48 and 24/49 for open, gather and claim. Each Do method only sends a
 * request. The callback registered in the constructor checks the result and notifies Bowl_Open,
 * Bowl_Gold or Bowl_Award.
 */
using System.Collections.Generic;

using UnityEngine;
//聚财
public class CornucopiaModel : Model
{
    /// <summary>
    /// The count from the last open reply; the controller compares it with the VIP try cap and the
    /// box thresholds.
    /// </summary>
    public int mCount;
    private SocketManager mSocketManager;

    /// <summary>
    /// Comma-separated claimed milestones from the server. It starts empty so the controller skips
    /// the box loop before the first reply.
    /// </summary>
    public string mAward = string.Empty;

    public CornucopiaModel()
    {
        mSocketManager = SocketManager.GetInstance();
        mSocketManager.RegisterCallback(24, 47, BowlOpenCallback, true);
        mSocketManager.RegisterCallback(24, 48, BowlGoldCallback, true);
        mSocketManager.RegisterCallback(24, 49, BowlAwardCallback, true);
    }

    void BowlOpenCallback(ASObject response, ASObject request)
    {
        if (ActionResult.Check(response["actionResult"], false))
        {
            mCount = (int)response["num"];
            mAward = (string)response["award"]; 
            NotifyAnObserver("Bowl_Open", null);
        }
    }
    
    void BowlGoldCallback(ASObject response, ASObject request)
    {
        if (ActionResult.Check(response, true))
        {
            int num = XmlModel.Get<XmlBuyCoin>(GlobalModel.GetUser().level).get_coin;
            ResourceValue reward1 = new ResourceValue();
            reward1.bid = 9;
            reward1.id = 99901;
            reward1.num = num;
            reward1.ToValueByBID();
            List<ResourceValue> list = new List<ResourceValue>();
            list.Add(reward1);
            // The popup amount comes from the local XmlBuyCoin row for the user's level, not from
            // the server reply.
            RewardPopup.Show(list, (EventHandler)null, string.Empty, 95, 0, "確 定");
            NotifyAnObserver("Bowl_Gold", null);
        }
    }

    void BowlAwardCallback(ASObject response, ASObject request)
    {
        if (ActionResult.Check(response, true))
        {            
            // The milestone is read from the original request's "num" and passed on to the
            // controller.
            int num = (int)request["num"];
            NotifyAnObserver("Bowl_Award", num);
        }
    }

    //打开聚宝盆
    public void DoBowlOpen()
    {
        mSocketManager.PushMessage(24, 47, null);
    }
    //聚宝
    public void DoBowlGold()
    {
        mSocketManager.PushMessage(24, 48, null);
    }
    //领取宝箱
    public void DoBowlAward(int num)
    {
        ASObject message = new ASObject();
        message["num"] = num;
        mSocketManager.PushMessage(24, 49, message);      
    }
}
