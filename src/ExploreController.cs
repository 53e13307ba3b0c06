/*
 * Drives the explore screen. Start finds its widgets, subscribes to three ExploreModel results and
 * then asks for the explore data, so the first reply is always caught. The open reply rebuilds the
 * node list, the refresh and explore counters and the rest countdown. Clicking a node and
 * confirming sends a reward request with mode 2. Its success plays a hero walk across the map, and
 * when the tween ends the reward panel is shown for the node whose id is in istick. The normal and
 * double buttons then claim that node with mode 0 or 1. mCurRewradVO carries the pending node
 * between these steps, and each claim ends by reloading the data.
 */
using System.Collections.Generic;
using UnityEngine;

public class ExploreController : UIScriptBehaviour
{
    private GameObject mContent;
    private UILabel mCount;
    private UILabel mGold;
    private UIButton mUpdate;

    private UIListContent mLayout;

    private UILabel mTimeCount;
    private UILabel mTimeCD;

    private GameObject mReward;
    private UIButton mNormalBtn;
    private UIButton mDoubleBtn;
    private UILabel mDoubleGold;
    private UIGoodsItemRenderer mGoods;
    private UILabel mRate;

    private SubUserInfoController mSubUserInfo;

    private GameObject mRewardDesc;
    private GameObject mMap;
    private UIExploreHeroRender mOwner;

    private GameObject mRedPoint;

    private ListCollection mCollection;

    private ExploreSearchingVO mCurRewradVO;

    private ExploreModel mModel;

    /// <summary>
    /// Observers must be added before DoOpenSearching so the reply is handled. OnDestroy depends on
    /// mModel being set here to know there is anything to undo.
    /// </summary>
    protected override void Start()
    {
        mContent = UnityHelper.GetObject(transform, "Content");
        mCount = UnityHelper.GetLabel(mContent, "Bottom/Count");
        mGold = UnityHelper.GetLabel(mCount, "Gold");
        mUpdate = UnityHelper.GetButton(mContent, "Bottom/Update");
        EventDelegate.Add(mUpdate.onClick, OnUpdate);

        mTimeCount = UnityHelper.GetLabel(mContent, "TimeCount");
        mTimeCD = UnityHelper.GetLabel(mContent, "TimeCD");

        // NGUI clip regions are (centre x, centre y, width, height). Setting the centre y to minus
        // half the height makes the region run from 0 down to -h. For example, RealHeight 1136
        // gives h = 740, spanning 0 to -740.
        UIPanel panel = UnityHelper.Get<UIPanel>(mContent, "ScrollView");
        Vector4 cr = panel.baseClipRegion;
        cr.w = Config.RealHeight - 396;
        cr.y = -cr.w / 2;
        panel.baseClipRegion = cr;

        mLayout = UnityHelper.Get<UIListContent>(panel, "Layout");
        mLayout.ItemRenderer = AssetManager.LoadAtModule("ExploreNodeRender", "Explore");
        mLayout.eventHandler = OnTrigger;

        mReward = UnityHelper.GetObject(transform, "Reward");
        mRewardDesc = UnityHelper.GetObject(mReward, "Desc");
        mNormalBtn = UnityHelper.GetButton(mRewardDesc, "NormalBtn");
        EventDelegate.Add(mNormalBtn.onClick, OnNormalGetReward);
        mDoubleBtn = UnityHelper.GetButton(mRewardDesc, "DoubleBtn");
        EventDelegate.Add(mDoubleBtn.onClick, OnDoubleGetReward);
        mDoubleGold = UnityHelper.GetLabel(mDoubleBtn, "Gold/Label");
        mGoods = UnityHelper.Get<UIGoodsItemRenderer>(mRewardDesc, "GoodsItemRenderer");
        mRate = UnityHelper.GetLabel(mRewardDesc, "Rate");

        mMap = UnityHelper.GetObject(mReward, "Map");
        mOwner = UnityHelper.Get<UIExploreHeroRender>(mMap, "ExploreHeroRender");

        // The user info bar is created from a prefab at runtime and parented at (0, -70) under
        // this screen.
        GameObject prefab = AssetManager.LoadAtControls("SubUserInfoBattle");
        GameObject subUserInfo = Instantiate(prefab) as GameObject;
        subUserInfo.transform.parent = transform;
        subUserInfo.transform.localScale = Vector3.one;
        subUserInfo.transform.localPosition = new Vector3(0, -70, 0);
        mSubUserInfo = subUserInfo.GetComponent<SubUserInfoController>();

        mModel = ModelManager.GetModel<ExploreModel>();
        mModel.AddObserver(ExploreEventType.OPEN_SEARCHING_SUCCEED, OnOpenSearchingSucceed);
        mModel.AddObserver(ExploreEventType.GET_SEARCHING_REWARD_SUCCEED, OnGetSearchingRewardSucceed);
        mModel.AddObserver(ExploreEventType.GET_SEARCHING_REWARD2_SUCCEED, PlayAnimation);

        mCollection = new ListCollection();
        mModel.DoOpenSearching();

        // When Config.Aspect is above 0.7, the reward description is drawn at 80% size.
        if (Config.Aspect > 0.7f)
        {
            mRewardDesc.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
        }

        base.Start();
    }

    /// <summary>
    /// The mModel check skips cleanup when Start never ran. Otherwise it stops the countdown,
    /// unhooks the walk tween, removes every observer and clears the model so no callback reaches a
    /// destroyed screen.
    /// </summary>
    private void OnDestroy()
    {
        if (mModel != null)
        {
            StopTimer();
            TweenPosition tp = mOwner.GetComponent<TweenPosition>();
            EventDelegate.Remove(tp.onFinished, AinmationFinish);
            mModel.RemoveObserver(ExploreEventType.OPEN_SEARCHING_SUCCEED, OnOpenSearchingSucceed);
            mModel.RemoveObserver(ExploreEventType.GET_SEARCHING_REWARD_SUCCEED, OnGetSearchingRewardSucceed);
            mModel.RemoveObserver(ExploreEventType.GET_SEARCHING_REWARD2_SUCCEED, PlayAnimation);
            mModel.Clear();
            mModel = null;
        }
    }

    /// <summary>
    /// Redraws everything from the model's current data. It first routes through
    /// OnGetSearchingReward2Succeed so that a pending reward (istick &gt; 0) reopens the reward
    /// panel instead of the list.
    /// </summary>
    private void OnOpenSearchingSucceed(object data = null)
    {
        ExploreSearchingListVO vo = mModel.GetExploreSearchingVO;

        OnGetSearchingReward2Succeed(null);

        if (mCollection.Count > 0)
        {
            mCollection.Clear();
        }

        for (int i = 0; i < vo.listvo.Length; i++)
        {
            mCollection.Add(vo.listvo[i]);
        }
        mLayout.DataProvider = mCollection;

        // Free refreshes cost nothing. Paid refreshes are limited by the VIP level's tansuo_time
        // minus taxc, the number already bought.
        if (vo.free > 0)
        {
            mCount.text = "剩餘免費重新整理次數：" + vo.free;
            mGold.text = "0";
            mGold.gameObject.SetActive(true);
        }
        else
        {
            XmlVip vip = XmlModel.Get<XmlVip>(GlobalModel.GetUser().vip_lv);
            if (vip.tansuo_time - vo.taxc > 0)
            {
                mCount.text = "剩餘購買重新整理次數：" + (vip.tansuo_time - vo.taxc);
                // tansuo_cost is a '|' list of comma pairs, and taxc selects the next entry. For
                // "a,10|a,20" with taxc 1, the entry is "a,20" and the price shown is "20".
                string[] limit = vip.tansuo_cost.Split('|');
                string[] costValue = limit[vo.taxc].Split(',');
                mGold.text = costValue[1];
                mGold.gameObject.SetActive(true);
            }
            else
            {
                mCount.text = "今日次數已用完";
                mGold.gameObject.SetActive(false);
            }
        }

        mTimeCount.text = "今日剩餘探索次數：" + vo.getnum;
        // The remaining explore count is also written into the user's ext_icon slot for EXPLORE.
        GlobalModel.GetUser().ext_icon[(int)ADD_ONS.EXPLORE] = vo.getnum;
        // ctime is the rest time left in seconds. TimeHandler decrements it once a second while it
        // is positive.
        if (vo.ctime > 0)
        {
            StartTimer();
            mTimeCD.text = "探索隊伍休息時間：" + TimeHelper.GetString(vo.ctime);
        }
        else
        {
            mTimeCD.text = string.Empty;
        }

        mSubUserInfo.InvalidNow();
    }

    /// <summary>
    /// data is a boxed int, where 1 means the double claim. Setting cang to 0 marks the node
    /// explored, so OnTrigger refuses it afterwards.
    /// </summary>
    private void OnGetSearchingRewardSucceed(object data = null)
    {
        int isDouble = (int)data;
        mCurRewradVO.cang = 0;
        mCollection.UpdateItem(mCurRewradVO);

        List<ResourceValue> items = new List<ResourceValue>();
        items.Add(mCurRewradVO.gift);
        // A double claim multiplies by the string rate and floors the result. For example, num 5
        // with rate "1.5" gives 7.
        mCurRewradVO.gift.num = isDouble == 1 ? Mathf.FloorToInt(mCurRewradVO.gift.num * float.Parse(mCurRewradVO.rate)) : mCurRewradVO.gift.num;
        RewardPopup.Show(items, null, string.Empty, 95);
        // The pending node is cleared and the data reloaded, and the reload also repaints the
        // counters.
        mCurRewradVO = null;

        mModel.DoOpenSearching();
    }

    /// <summary>
    /// Chooses between the reward panel and the node list. istick is the id of a node with an
    /// unclaimed reward, and 0 means none.
    /// </summary>
    private void OnGetSearchingReward2Succeed(object data = null)
    {
        ExploreSearchingListVO vo = mModel.GetExploreSearchingVO;

        if (vo.istick > 0)
        {
            for (int i = 0; i < vo.listvo.Length; i++)
            {
                if (vo.listvo[i].id == vo.istick)
                {
                    mCurRewradVO = vo.listvo[i];
                    break;
                }
            }
            // The panel shows the gift, the double-claim cost from that node's XmlSearching entry
            // and its rate, and it hides the map and the list.
            mGoods.Data = mCurRewradVO.gift.ToValueByBID();
            XmlSearching xmlSearching = XmlModel.Get<XmlSearching>(mCurRewradVO.id);
            mDoubleGold.text = xmlSearching.cost.ToString();
            mRate.text = string.Format("x {0} 倍", mCurRewradVO.rate);

            mMap.SetActive(false);
            mReward.SetActive(true);
            mRewardDesc.SetActive(true);
            mContent.SetActive(false);
        }
        else
        {
            mMap.SetActive(false);
            mReward.SetActive(false);
            mContent.SetActive(true);
        }
    }

    /// <summary>
    /// A node click is rejected, in order, while the team is resting, when no explores are left, or
    /// when the node is already explored (cang 0). A node with no XmlSearching entry is ignored
    /// silently.
    /// </summary>
    private void OnTrigger(string type, object data)
    {
        switch (type)
        {
            case ExploreEventType.CLICK_NODE:
                ExploreSearchingVO node = data as ExploreSearchingVO;
                if (mModel.GetExploreSearchingVO.ctime > 0)
                {
                    LabelAlert.Show("隊伍正在休息中，請稍後進行探索");
                    return;
                }

                if (mModel.GetExploreSearchingVO.getnum <= 0)
                {
                    LabelAlert.Show("今日探索次數已用完");
                    return;
                }

                if (node.cang == 0)
                {
                    LabelAlert.Show("該地區已探索");
                    return;
                }

                XmlSearching xmlSearching = XmlModel.Get<XmlSearching>(node.id);
                if (xmlSearching == null)
                {
                    return;
                }


                // Only a dialog result of 1 sends the request. Mode 2 starts the exploration, and
                // the model answers with GET_SEARCHING_REWARD2_SUCCEED.
                Alert.Show("是否探索" + xmlSearching.name + "？", string.Empty, 3, null, (detail) =>
                {
                    if (detail == 1)
                    {
                        AudioManager.GetInstance().PlaySound("kaigao");
                        mModel.DoGetSearchingReward(node.id, 2);
                    }
                });
                break;
        }
    }

    /// <summary>
    /// A free refresh is sent at once. A paid refresh shows its price from the same tansuo_cost
    /// entry used on the counter, and a confirmation result of 1 sends it.
    /// </summary>
    private void OnUpdate()
    {
        AudioManager.PlayButtonSound();
        ExploreSearchingListVO vo = mModel.GetExploreSearchingVO;
        if(vo.free <= 0)
        {
            XmlVip vip = XmlModel.Get<XmlVip>(GlobalModel.GetUser().vip_lv);
            if (vip.tansuo_time - vo.taxc <= 0)
            {
                LabelAlert.Show("今日重新整理次數已用完");
            }
            else
            {
                string[] limit = vip.tansuo_cost.Split('|');
                string[] costValue = limit[vo.taxc].Split(',');
                Alert.Show("是否花費[ffff00]" + costValue[1] + "[-][ffffff]元寶[-]重新整理一次探索區域？", string.Empty, 3, null, (detail) =>
                {
                    if (detail == 1)
                    {
                        mModel.DoFlashSearching();
                    }
                });
            }
        }
        else
        {
            mModel.DoFlashSearching();
        }
    }

    /// <summary>
    /// Claims mCurRewradVO, which OnGetSearchingReward2Succeed set, with mode 0, the plain amount.
    /// </summary>
    private void OnNormalGetReward()
    {
        AudioManager.PlayButtonSound();
        mModel.DoGetSearchingReward(mCurRewradVO.id, 0);
    }

    /// <summary>
    /// Claims mCurRewradVO with mode 1. OnGetSearchingRewardSucceed multiplies the shown amount by
    /// the node's rate for this mode.
    /// </summary>
    private void OnDoubleGetReward()
    {
        AudioManager.PlayButtonSound();
        mModel.DoGetSearchingReward(mCurRewradVO.id, 1);
    }

    private static Dictionary<string, int> sr;

    /// <summary>
    /// Any existing registration is removed first, so a second open reply does not add a second
    /// one-second handler.
    /// </summary>
    private void StartTimer()
    {
        StopTimer();
        UpdateManager.GetInstance().AddTimerHandler(TimeHandler, 1f);
    }

    private void StopTimer()
    {
        UpdateManager.GetInstance().RemoveTimerHandler(TimeHandler);
    }

    /// <summary>
    /// Counts down the model's own ctime. When it reaches zero, it stops and reloads the data,
    /// which clears the rest label.
    /// </summary>
    private void TimeHandler()
    {
        ExploreSearchingListVO vo = mModel.GetExploreSearchingVO;
        vo.ctime--;
        mTimeCD.text = "探索隊伍休息時間：" + TimeHelper.GetString(vo.ctime);
        if (vo.ctime <= 0)
        {
            StopTimer();
            mModel.DoOpenSearching();
        }
    }

    /// <summary>
    /// The start-exploration result hides the list and description and shows the map. The player's
    /// hero walks while the TweenPosition replays from its start.
    /// </summary>
    private void PlayAnimation(object data)
    {
        mRewardDesc.SetActive(false);
        mReward.SetActive(true);
        mContent.SetActive(false);
        XmlHero hero = XmlModel.Get<XmlHero>(GlobalModel.GetUser().hero_id);
        mOwner.Type = 1;
        mOwner.Data = hero;
        mOwner.Walk(5, 0.4f);
        mMap.SetActive(true);
        TweenPosition tp = mOwner.GetComponent<TweenPosition>();
        tp.enabled = true;
        tp.ResetToBeginning();
        EventDelegate.Add(tp.onFinished, AinmationFinish);
    }

    /// <summary>
    /// When the walk finishes, the reward panel is shown for the node in istick.
    /// </summary>
    private void AinmationFinish()
    {
        OnGetSearchingReward2Succeed(null);
    }

}
