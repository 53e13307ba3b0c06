/*
 * Drives the gathering screen. A button spends one of the day's tries, a progress bar tracks the
 * count kept by CornucopiaModel, and boxes at 5, 10, 15 and 20 can be claimed. State is only
 * redrawn from server replies. Start requests it with DoBowlOpen, and after a gather or a claim
 * the model's notification leads back to DoBowlOpen, whose reply runs CommitData. A box click
 * first shows a reward preview built from XmlBuyCoinGift, and the claim is sent only after the
 * user confirms with enough points.
 */
using System.Collections.Generic;

using UnityEngine;
//聚财界面
public class CornucopiaController : Controller
{
    //聚财按钮
    private UIButton mCoinBtn;
    //聚银
    private UILabel mSilverLabel;
    //今日剩余次数
    private UILabel mSurplusLabel;
    //花元宝
    private UILabel mGoldLabel;
    //聚宝盆数量
    private UILabel mCurNum;
    /// <summary>
    /// The fill runs from 0 to 1 for 0 to 20 points; the four box sprites are looked up under it.
    /// </summary>
    private UIProgressBar mProgress;
    private UISprite mBox5;
    private UISprite mBox10;
    private UISprite mBox15;
    private UISprite mBox20;
    //数据
    private Dictionary<int, UIButton> mBoxDict;

    private CornucopiaModel mModel;

    private string mAward;

    protected override void Start()
    {
        InitializeView();
        EventDelegate.Add(mCoinBtn.onClick, OnCoin);
        UIEventListener.Get(mBox5.gameObject).onClick = OnBox5;
        UIEventListener.Get(mBox10.gameObject).onClick = OnBox10;
        UIEventListener.Get(mBox15.gameObject).onClick = OnBox15;
        UIEventListener.Get(mBox20.gameObject).onClick = OnBox20;

        // Observers are added before DoBowlOpen so that the first Bowl_Open reply reaches
        // CommitData.
        mModel = ModelManager.GetModel<CornucopiaModel>();
        mModel.AddObserver("Bowl_Open", OnBowlOpenSuccess);
        mModel.AddObserver("Bowl_Gold", OnBowlGoldSuccess);
        mModel.AddObserver("Bowl_Award", OnBowlAwardSuccess);
        mModel.DoBowlOpen();
    }
     
    protected override void OnDestroy()
    {
        // mModel is only set in Start, so this check skips removal when Start never ran.
        if (mModel != null)
        {
            mModel.RemoveObserver("Bowl_Open", OnBowlOpenSuccess);
            mModel.RemoveObserver("Bowl_Gold", OnBowlGoldSuccess);
            mModel.RemoveObserver("Bowl_Award", OnBowlAwardSuccess);
        }
        base.OnDestroy();
    }
    
    //初始化UI
    private void InitializeView()
    {
        Transform content = UnityHelper.Get<Transform>(transform, "CenterCanvas");
        mCoinBtn = UnityHelper.GetButton(content, "CoinBtn");
        mSilverLabel = UnityHelper.GetLabel(mCoinBtn, "SilverLabel");
        mSurplusLabel = UnityHelper.GetLabel(mCoinBtn, "SurplusLabel");
        mGoldLabel = UnityHelper.GetLabel(mCoinBtn, "GoldLabel");
        mProgress = UnityHelper.Get<UIProgressBar>(transform, "Progress");
        mBox5 = UnityHelper.GetSprite(mProgress, "Box5");
        mBox5.spriteName = "gold_normal0";
        mBox10 = UnityHelper.GetSprite(mProgress, "Box10");
        mBox10.spriteName = "gold_normal0";
        mBox15 = UnityHelper.GetSprite(mProgress, "Box15");
        mBox15.spriteName = "gold_normal0";
        mBox20 = UnityHelper.GetSprite(mProgress, "Box20");
        mBox20.spriteName = "gold_normal0";
        mCurNum = UnityHelper.GetLabel(mProgress, "CurNum");
        UITexture bg = UnityHelper.Get<UITexture>(transform, "Background");
        // Moves the background down by half of Config.RealHeight.
        bg.transform.localPosition = new Vector3(0, -Config.RealHeight / 2f, 0);
    }
    //刷新UI
    private void CommitData()
    {
        XmlVip xml = XmlModel.Get<XmlVip>(GlobalModel.GetUser().vip_lv);
        // Remaining tries are the VIP level's buy_coin_time minus mCount. For example, a cap of 10
        // with mCount 3 shows 7/10.
        mSurplusLabel.text = string.Format("今日還剩{0}/{1}次", xml.buy_coin_time - mModel.mCount, xml.buy_coin_time);
        mCurNum.text = "當前點數：" + mModel.mCount;
        if (xml.buy_coin_time == mModel.mCount)
        {
            mGoldLabel.gameObject.SetActive(false);
        }
        else
        {
            mGoldLabel.gameObject.SetActive(true);
            // buy_coin_price is split by '|' into one entry per try, and each entry by ','. The
            // entry at index mCount is the next try, and its second field is shown as the price.
            string[] goldList = xml.buy_coin_price.Split('|');
            string[] data = goldList[mModel.mCount].Split(',');
            mGoldLabel.text = data[1];
        }
        mSilverLabel.text = string.Format("[ffff00]本次聚寶至少獲得[00ff00]{0}[-]銀幣", XmlModel.Get<XmlBuyCoin>(GlobalModel.GetUser().level).get_coin);

        // Counts above 20 are clamped: 7 gives 0.35, and 25 gives 1.
        mProgress.value = (mModel.mCount >20?20:mModel.mCount) / 20f;
        // Each box is switched once the count reaches its milestone. Sprites are never reset to
        // normal0, so a box already lit stays lit.
        if (mModel.mCount >= 5)
        {
            mBox5.GetComponent<UISprite>().spriteName = "gold_normal1";
        }
        if (mModel.mCount >= 10)
        {
            mBox10.GetComponent<UISprite>().spriteName = "gold_normal1";
        }
        if (mModel.mCount >= 15)
        {
            mBox15.GetComponent<UISprite>().spriteName = "gold_normal1";
        }
        if (mModel.mCount >= 20)
        {
            mBox20.GetComponent<UISprite>().spriteName = "gold_normal1";
        }

        // mAward lists claimed milestones. For example, "5,10" sets Box5 and Box10 to gold_normal2
        // and disables their colliders so they can't be clicked again.
        if (mModel.mAward != string.Empty)
        {
            string[] deployGroup = mModel.mAward.Split(',');
            for (int i = 0; i < deployGroup.Length; i++)
            {
                UnityHelper.GetSprite(mProgress, "Box" + deployGroup[i]).spriteName = "gold_normal2";
                UnityHelper.Get<BoxCollider>(mProgress, "Box" + deployGroup[i]).enabled = false;
            }
        }
    }

    private void OnCoin()
    {
        XmlVip xml = XmlModel.Get<XmlVip>(GlobalModel.GetUser().vip_lv);
        // With no tries left, no request is sent. Below VIP 25 the alert offers a recharge, and
        // detail 1 opens RechargePopup; otherwise a plain notice is shown.
        if (xml.buy_coin_time == mModel.mCount)
        {
            if (GlobalModel.GetUser().vip_lv < 25)
            {
                Alert.Show("聚財次數已達上限，提升VIP等級可以獲得更多的使用次數", "提示", 1, null, (detail) =>
                 {
                     if ((int)detail == 1)
                     {
                         RechargePopup.Show(1, null);
                     }
                 });
            }
            else
            {
                LabelAlert.Show("今日次數已用完", null);
            }

            
            return;
        }
         // The reply arrives as Bowl_Gold, which triggers DoBowlOpen to refresh the counts.
         mModel.DoBowlGold();
        

    }
    //点击宝箱，显示奖励
    private void OnBox5(GameObject go)
    {
        // Shows box 5's rewards as a preview; OnBox5Handler receives the popup's result.
        RewardPopup.Show(GetRewardList(5), OnBox5Handler, "寶箱", 95, 1, "領 取");
    }
    private void OnBox5Handler(object detail)
    {
        // Detail 1 means the claim button was pressed. The point check runs here, in the client,
        // before DoBowlAward is sent.
        if ((int)detail == 1)
        {
            if (mModel.mCount< 5)
            {
                LabelAlert.Show("點數不足5，無法領取", null);
                return;
            }
            mModel.DoBowlAward(5);
        }
    }
    private void OnBox10(GameObject go)
    {
        // Same flow as box 5 with a threshold of 10, handled in a lambda.
        RewardPopup.Show(GetRewardList(10), (detail) =>
         {
             if ((int)detail == 1)
             {
                 if (mModel.mCount < 10)
                 {
                     LabelAlert.Show("點數不足10，無法領取", null);
                     return;
                 }
                 mModel.DoBowlAward(10);
             }
         }, "寶箱", 95, 1, "領 取");
    }
    private void OnBox15(GameObject go)
    {
        // Same flow with a threshold of 15; box 20 below repeats it inline.
        RewardPopup.Show(GetRewardList(15), OnBox15Handler, "寶箱",95,1,"領 取");
    }
    private void OnBox15Handler(object detail)
    {
        if ((int)detail == 1)
        {
            if (mModel.mCount < 15)
            {
                LabelAlert.Show("點數不足15，無法領取", null);
                return;
            }
            mModel.DoBowlAward(15);
        }
    }
    private void OnBox20(GameObject go)
    {
        RewardPopup.Show(GetRewardList(20), (detail) =>
        {
            if ((int)detail == 1)
            {
                if (mModel.mCount < 20)
                {
                    LabelAlert.Show("點數不足20，無法領取", null);
                    return;
                }
                mModel.DoBowlAward(20);
            }
        }, "寶箱", 95, 1, "領 取");
    }

    //打开聚宝盆
    void OnBowlOpenSuccess(object data)
    {
        CommitData();
    }
    
    //聚宝成功
    void OnBowlGoldSuccess(object data)
    {
        // A gather changes mCount on the server, so the state is requested again rather than
        // updated here.
        mModel.DoBowlOpen();
    }
    //领取宝箱
    void OnBowlAwardSuccess(object data)
    {
        // data is the milestone that CornucopiaModel takes from the request, and it selects the
        // XmlBuyCoinGift row.
        int num = (int)data;
        List<ResourceValue> list = new List<ResourceValue>();
        XmlBuyCoinGift xml = XmlModel.Get<XmlBuyCoinGift>(num);
        string[] str = xml.gift.Split('|');
        for (int i = 0; i < str.Length; i++)
        {
            string[] temps = str[i].Split(',');
            ResourceValue g = new ResourceValue();
            g.bid = int.Parse(temps[0]);
            g.id = int.Parse(temps[1]);
            g.num = int.Parse(temps[2]);
            list.Add(g);
        }
        // Shows what was received, then reloads the state so the box switches to its claimed
        // sprite.
        RewardPopup.Show(list, (EventHandler)null, string.Empty, 95, 0, "確 定");
        mModel.DoBowlOpen();      
    }

    /// <summary>
    /// Parses gift as '|'-separated entries of "bid,id,num"; for example, "1,2,3|4,5,6" gives two
    /// ResourceValues. int.Parse throws on a non-numeric field.
    /// </summary>
    private List<ResourceValue> GetRewardList(int num)
    {
        List<ResourceValue> list = new List<ResourceValue>();
        XmlBuyCoinGift xml = XmlModel.Get<XmlBuyCoinGift>(num);
        string[] str = xml.gift.Split('|');
        for (int i = 0; i < str.Length; i++)
        {
            string[] temps = str[i].Split(',');
            ResourceValue g = new ResourceValue();
            g.bid = int.Parse(temps[0]);
            g.id = int.Parse(temps[1]);
            g.num = int.Parse(temps[2]);
            list.Add(g);
        }
        return list;
    }
}
