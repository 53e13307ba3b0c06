/*
 * Client model for VIP daily welfare, using socket message 25/15 to fetch and 25/16 to claim. The
 * constructor registers both callbacks. A successful fetch stores the status and rebuilds
 * vipWelfareRewardCollection from the user's XmlVip VIP_gift; a successful claim sets the status
 * to 2, notifies observers and shows the rewards, and a failed claim shows the server message.
 */
using System;

public class VipWelfareModel : Model{

    private SocketManager mSocketManager;//SocketManager
    public ListCollection vipWelfareRewardCollection;
    public int rewardStatue;

    public VipWelfareModel() : base()
    {
        mSocketManager = SocketManager.GetInstance();
        // GetVipWelfareCallback
        mSocketManager.RegisterCallback(25, 15, GetVipWelfareDataCallback, true);
        mSocketManager.RegisterCallback(25, 16, GetVipWelfareRewardCallback, true);
    }

    //获取VIP福利列表的数据回调
    private void GetVipWelfareDataCallback(ASObject response, ASObject reques)
    {
        ActionResult result = ObjectHelper.Get<ActionResult>(response);
        if (ActionResult.Check(response))
        {
            // rewardStatue is taken from the result's cold_time field.
            rewardStatue = result.cold_time;
            // The reward list is rebuilt before observers are notified, so the screen reads the
            // new collection.
            VipWelfareReward();
            NotifyAnObserver("get_vip_welfare_data_success");
        }
    }

    private void GetVipWelfareRewardCallback(ASObject response, ASObject reques)
    {
        ActionResult result = ObjectHelper.Get<ActionResult>(response);
        if (ActionResult.Check(response, false))
        {
            rewardStatue = 2;
            NotifyAnObserver("get_vip_welfare_reward_success");

            // Shows the list built by the most recent fetch.
            ShowRewardGet();
        }
        else
        {
            LabelAlert.Show(result.msg);
        }
    }

    public void VipWelfareReward()
    {
        if (vipWelfareRewardCollection != null)
        {
            // The old collection is cleared before it is replaced, so anything still holding it
            // sees it empty.
            vipWelfareRewardCollection.Clear();
            vipWelfareRewardCollection = null;
        }
        vipWelfareRewardCollection = new ListCollection();
        string[] rewards = null;
        UserValue user = GlobalModel.GetUser();
        XmlVip xmlVip;
        // Users at level 0 or below get the level 1 rewards.
        if (user.vip_lv <= 0)
        {
            xmlVip = XmlModel.Get<XmlVip>(1);
        }
        else
        {
            xmlVip = XmlModel.Get<XmlVip>(user.vip_lv);
        }
        if (xmlVip != null)
        {
            // VIP_gift is a '|'-separated list of "bid,id,num" triples, e.g. "1,100,5|2,7,1" gives
            // two resources; a triple with missing or non-numeric fields throws below.
            rewards = xmlVip.VIP_gift.Split(new char[] { '|' });
        }
        if (rewards != null && rewards.Length > 0) 
        {
            for (int i = 0; i < rewards.Length; i++)
            {
                string[] rewardData = rewards[i].Split(new char[] { ',' });
                ResourceValue resource = new ResourceValue();
                resource.bid = int.Parse(rewardData[0]);
                resource.id = int.Parse(rewardData[1]);
                resource.num = int.Parse(rewardData[2]);
                vipWelfareRewardCollection.Add(resource);
            }
        }
    }

    private void ShowRewardGet()
    {
        System.Collections.ArrayList dataList = new System.Collections.ArrayList();
        foreach (ResourceValue v in vipWelfareRewardCollection)
        {
            // Each reward is converted with ToValueByBID before it is passed to the popup.
            dataList.Add(v.ToValueByBID());
        }
        RewardPopup.Show(dataList, null);
    }

    public void DoGetVipWelfareData()
    {
        mSocketManager.PushMessage(25, 15, null);
    }

    public void DoGetVipWelfareReward()
    {
        mSocketManager.PushMessage(25, 16, null);
    }
}
