using UnityEngine;
using System;
using System.Collections.Generic;
/// <summary>
/// Drives the arena screen, whose three tabs (challenge, ranking, exchange) share one list view.
/// Switching tabs asks ArenaModel for data and swaps the item renderer, and the model's success
/// notifications fill the list and show the matching info panel. Item renderers report clicks
/// through OnTriggerEvent, which starts fights, opens the quantity window or sends exchange
/// requests. Exchange costs are stored when a request is sent and deducted locally when
/// ExchangeGoodsResult arrives. A one-second timer counts down to the next reward, and beating a
/// better-ranked opponent plays the win effect before the challenge list reloads.
/// </summary>
public class ArenaController : Controller
{
    public UIPanel arenaInfo;
    public UIPanel rankInfo;
    public UIPanel exchangeInfo;
    public UIPanel panel;

    UIToggle mTabArena;
    UIToggle mTabExchange;
    UIToggle mTabRank;

    public UILabel curRankNum;
    public UILabel nextLabel;
    public UIButton timeBtn;
    public UILabel getRewardTime;
    public UIButton closeBtn;

    public UILabel reputationNum;
    public UILabel enduranceNum;
    public UILabel silverNum;
    public UILabel goldNum;
    public UILabel rankRankNum;

    public UILabel exchangeReputationNum;
    public UILabel exchangeBadgeNum;

    public UILabel rewardLabel;

    public UILabel[] rewardNum;

    ArenaModel mModel;
    GlobalModel mGlobalModel;

    UIListContent mListContent;
    UIToggle mSelectTab;

    /// <summary>
    /// This is set true on each Start and cleared after the first mark_my_rank event, so the
    /// player's row shows its entry effect only once per opening.
    /// </summary>
    bool mIsFirstEnrty = true;

    /// <summary>
    /// mNowTime and mToTime drive the fallback countdown to the next 22:00 reward once mModel.ctime
    /// has reached zero.
    /// </summary>
    DateTime mNowTime;
    DateTime mToTime;

    /// <summary>
    /// These hold the per-unit reputation or badge cost and the quantity of the pending exchange.
    /// They are read when ExchangeGoodsResult arrives, and the costs are cleared there or on
    /// exchange_fail.
    /// </summary>
    private int mRedeemReputationNum;
    private int mExchangeBadgeNum;
    private int mExChangeNum;

    /// <summary>
    /// Holds the exchange list currently shown; OnExchangeGoodsResult walks it to lower the
    /// remaining exchange counts.
    /// </summary>
    private ListCollection mListCollection;

    ArenaChangeWindowController mArenaChangeController;

    /// <summary>
    /// The row of the opponent last challenged, read by OnChangeMyRank.
    /// </summary>
    UIArenaItemRenderer mArenaTargetItem;
    UIArenaItemRenderer mArenaNowItem;
    /// <summary>
    /// The player's own row in the challenge list, found in OnChallengeList; until then it is an
    /// empty value.
    /// </summary>
    ArenaDefianterInfoValue mAreanNowItemValue;
    UIListScrollView mListScrollView;


    UIScriptBehaviour mArenaWinEffect;

    /// <summary>
    /// Set by OnHideArenaRank. When it is non-null, the win effect shows the popup again instead of
    /// reloading the challenge list.
    /// </summary>
    GameObject rewardGo;

    protected override void Start()
    {
        UIGrid tabGrid = UnityHelper.Get<UIGrid>(transform, "TabBackground/Grid");
        mTabArena = ToggleTabController.Show(tabGrid.transform, "競技", 1, 156, 66);

        mTabRank = ToggleTabController.Show(tabGrid.transform, "排行", 1, 156, 66);
        // The ranking tab is created but shown only when Config.IsShowVip is set.
        mTabRank.gameObject.SetActive(Config.IsShowVip);

        mTabExchange = ToggleTabController.Show(tabGrid.transform, "兌換", 1, 156, 66);

        tabGrid.repositionNow = true;

        mListCollection = new ListCollection();
        InitializeData();
        mAreanNowItemValue = new ArenaDefianterInfoValue();
        mListContent = panel.GetComponentInChildren<UIListContent>();
        mListContent.eventHandler = OnTriggerEvent;

        mListScrollView = panel.GetComponentInChildren<UIListScrollView>();

        // The observers are registered before the initial tab is chosen, so the first list reply
        // has a handler.
        mModel = ModelManager.GetModel<ArenaModel>();
        mModel.AddObserver("Get_challenge_list_succ", OnChallengeList);
        mModel.AddObserver("Get_rank_list_succ", OnRnakList);
        mModel.AddObserver("Get_exchange_list_succ", OnExchangeList);
        mModel.AddObserver("Update_area_user", OnUpdateUser);
        mModel.AddObserver("change_my_rank", OnChangeMyRank);
        mModel.AddObserver("hide_arena_rank", OnHideArenaRank);
        mModel.AddObserver("exchange_fail", OnExchangeFail);

        mModel.AddObserver("Ranking_More_Fight_Success", OnMutiFightSuccess);
        //兑换结果
        mModel.AddObserver("ExchangeGoodsResult", OnExchangeGoodsResult);

        mGlobalModel = ModelManager.GetModel<GlobalModel>();
        mGlobalModel.AddObserver("UpdateUserAfter", OnUpdateUser);

        EventDelegate.Add(closeBtn.onClick, OnClose);
        EventDelegate.Add(mTabArena.onChange, OnTab);
        EventDelegate.Add(mTabExchange.onChange, OnTab);
        EventDelegate.Add(mTabRank.onChange, OnTab);
        EventDelegate.Add(timeBtn.onClick, OnTimeClick);

        // The next reward time is today at 22:00, or tomorrow at 22:00 if it is already 22:00 or
        // later. For example, at 23:10 the target is 22:00 the next day.
        mNowTime = DateTime.Now;
        if (mNowTime.Hour >= 22)
        {
            DateTime tomorrow = mNowTime.AddDays(1);
            mToTime = new DateTime(tomorrow.Year, tomorrow.Month, tomorrow.Day, 22, 0, 0);
        }
        else
        {
            mToTime = new DateTime(mNowTime.Year, mNowTime.Month, mNowTime.Day, 22, 0, 0);
        }

        mIsFirstEnrty = true;

        // Opens the tab named by mModel.ShowType; OnTab, bound to each toggle's onChange above, is
        // what requests that tab's list.
        StartOpenType();
        SetExchangeGoodRed();

        SubUserInfoController.Show(gameObject.transform, 60, -32, SubUserInfoType.Level, 9, 99905, GlobalModel.GetUser().endurace);

        base.Start();
    }



    private void OnExchangeGoodsResult(object data)
    {
        ASObject result = (ASObject)data;
        int exid = (int)result["exid"];
        int num = (int)result["num"];
        //舍根据兑换物品的兑换时间需求修改时间
        foreach (ArenaExchangeListValue arenaGoodsValue in mListCollection)
        {
            // The item's remaining exchanges drop by num and are clamped at 0. For example, an
            // extime of 3 with a num of 5 gives 0.
            if (arenaGoodsValue.exid == exid)
            {
                arenaGoodsValue.extime -= num;
                arenaGoodsValue.extime = arenaGoodsValue.extime < 0 ? 0 : arenaGoodsValue.extime;
                mListContent.DataProvider.UpdateItem(arenaGoodsValue);
            }
        }
        //舍根据兑换消耗声望
        if (mRedeemReputationNum > 0)
        {
            // Local totals are lowered by unit cost times quantity, using the values stored when
            // the request was sent. For example, a cost of 200 with a quantity of 3 removes 600
            // reputation.
            mModel.athleticsVal.score -= mRedeemReputationNum * mExChangeNum;
        }
        if (mExchangeBadgeNum > 0)
        {
            mModel.athleticsVal.medal -= mExchangeBadgeNum * mExChangeNum;
        }
        // Costs are cleared so that a later result with no new request deducts nothing.
        mRedeemReputationNum = 0;
        mExchangeBadgeNum = 0;

        exchangeReputationNum.text = mModel.athleticsVal.score.ToString();
        exchangeBadgeNum.text = mModel.athleticsVal.medal.ToString();

        SetExchangeGoodRed();
    }

    private void InitializeData()
    {
        // Gives the visible height in design units. For example, a design width of 640 on a
        // 640x1136 screen gives 1136.
        float height = Config.DesignWidth * Screen.height / Screen.width;
        Vector4 tempV4;
        tempV4 = new Vector4();
        Vector4 temp = panel.baseClipRegion;
        tempV4.x = temp.x;
        tempV4.z = temp.z;
        // The clip region keeps its x and width, takes the height minus 367, and is centered half
        // that height plus 5 below the origin. For example, a height of 1136 gives w 769 and y
        // -389.5.
        tempV4.w = height - 375 + 8;
        tempV4.y = -tempV4.w / 2 - 5;
        panel.baseClipRegion = tempV4;
    }

    /// <summary>
    /// A ShowType of "1" opens ranking, "2" opens exchange, and anything else opens the arena tab.
    /// ShowType is then cleared, so the next opening defaults to the arena tab unless it is set
    /// again.
    /// </summary>
    void StartOpenType()
    {
        switch ((string)mModel.ShowType)
        {
            case "1":
                mTabRank.value = true;
                break;
            case "2":
                mTabExchange.value = true;
                break;
            default:
                mTabArena.value = true;
                break;
        }
        mModel.ShowType = string.Empty;
    }

    /// <summary>
    /// Every observer added in Start is removed here, and so is the countdown timer, so the models
    /// stop calling into a destroyed controller.
    /// </summary>
    protected override void OnDestroy()
    {
        if (mModel != null)
        {
            mModel.RemoveObserver("Get_challenge_list_succ", OnChallengeList);
            mModel.RemoveObserver("Get_rank_list_succ", OnRnakList);
            mModel.RemoveObserver("Get_exchange_list_succ", OnExchangeList);
            mModel.RemoveObserver("Update_area_user", OnUpdateUser);
            mModel.RemoveObserver("change_my_rank", OnChangeMyRank);
            mModel.RemoveObserver("hide_arena_rank", OnHideArenaRank);
            mModel.RemoveObserver("ExchangeGoodsResult", OnExchangeGoodsResult);
            mModel.RemoveObserver("exchange_fail", OnExchangeFail);
            mModel.RemoveObserver("Ranking_More_Fight_Success", OnMutiFightSuccess);

            mModel = null;
        }

        if (mGlobalModel != null)
        {
            mGlobalModel.RemoveObserver("UpdateUserAfter", OnUpdateUser);
        }
        UpdateManager.GetInstance().RemoveTimerHandler(TimerHander);
    }

    private void OnTriggerEvent(string type, object data)
    {
        switch (type)
        {
            case "change_my_rank_finish":
                ChangeMyRankFinish();
                break;
            case "Refresh_challenge_list":
                mModel.DoChallengeRefeash();
                break;
            case "mark_my_rank":
                // mark_my_rank comes from the player's own row, and the entry effect plays only on
                // the first such event after Start.
                mArenaNowItem = data as UIArenaItemRenderer;
                if (mIsFirstEnrty)
                {
                    mArenaNowItem.ShowEntryEffect();
                }
                mIsFirstEnrty = false;
                break;
            case "Ranking_fight":
                // The target row is kept so OnChangeMyRank can compare ranks when the fight result
                // arrives.
                mArenaTargetItem = data as UIArenaItemRenderer;
                mModel.DoRankingFight((data as UIArenaItemRenderer).Data);
                break;
            case "Ranking_more_fight":
                {
                    ArenaOneKeyPopup.Show((data as UIArenaItemRenderer).Data, null);
                }
                break;
            case "Exchange_item":
                ArenaExchangeListValue arenaExChangeValue = (ArenaExchangeListValue)data;
                // An item with more than one remaining exchange and a moretimes of 1 opens the
                // quantity window, which reports back as Exchange_item_num. Any other item is
                // exchanged one unit at a time straight away.
                if (arenaExChangeValue.extime > 1 && arenaExChangeValue.moretimes == 1)
                {
                    ArenaGoodsValue arenaVlaue = new ArenaGoodsValue();
                    arenaVlaue.num = arenaExChangeValue.extime;
                    arenaVlaue.reputation = mModel.athleticsVal.score;
                    arenaVlaue.medal = mModel.athleticsVal.medal;
                    arenaVlaue.exid = arenaExChangeValue.exid;

                    // The quantity window is instantiated when first needed and parented here, and
                    // its events come back into this same handler.
                    if (mArenaChangeController == null)
                    {
                        GameObject prefab = AssetManager.LoadAtModule("ArenaChangeWindow", "Arena");
                        GameObject obj = GameObject.Instantiate(prefab) as GameObject;
                        obj.transform.parent = transform;
                        obj.transform.localScale = Vector3.one;
                        mArenaChangeController = obj.GetComponent<ArenaChangeWindowController>();
                        mArenaChangeController.eventHandler = OnTriggerEvent;
                    }
                    mArenaChangeController.gameObject.SetActive(true);
                    mArenaChangeController.Data = arenaVlaue;
				}
				else {
					XmlRankingExchange xmlRankingExchange = XmlModel.Get<XmlRankingExchange>(arenaExChangeValue.exid);
					// The reputation cost takes precedence; the badge cost is used only when no
					// reputation cost is set.
					if (xmlRankingExchange.exchange_cost > 0) {
						mRedeemReputationNum = xmlRankingExchange.exchange_cost;

					} else if (xmlRankingExchange.exchange_cost_hz > 0) {
						mExchangeBadgeNum = xmlRankingExchange.exchange_cost_hz;
					}
					mExChangeNum = 1;

					mModel.DoExchangeGoods (arenaExChangeValue.exid, 1);

				}
                break;
            case "Show_hero":
                UIGoodsItemRenderer.ShowItem(data);
                break;
            // The cost and quantity are stored for the result handler before the request goes out.
            // If neither cost is positive, no request is sent.
            case "Exchange_item_num":
                ArenaGoodsValue value = data as ArenaGoodsValue;
                XmlRankingExchange xmlRanking = XmlModel.Get<XmlRankingExchange>(value.exid);
                if (xmlRanking.exchange_cost > 0)
                {
                    mRedeemReputationNum = xmlRanking.exchange_cost;
                    mModel.DoExchangeGoods(value.exid, value.num);
                    mExChangeNum = value.num;
                }
                else if (xmlRanking.exchange_cost_hz > 0)
                {
                    mExchangeBadgeNum = xmlRanking.exchange_cost_hz;
                    mModel.DoExchangeGoods(value.exid, value.num);
                    mExChangeNum = value.num;
                }

                break;
        }
    }

    /// <summary>
    /// mSelectTab keeps a re-fired selected tab from requesting again. Clearing DataProvider
    /// empties the list until the new data arrives, and the deselected toggle falls through because
    /// its value is false.
    /// </summary>
    void OnTab()
    {
        AudioManager.PlayButtonSound();
        if (mTabArena.value && mSelectTab != mTabArena)
        {
            mSelectTab = mTabArena;
            mModel.DoChallengeList();
            mListContent.ItemRenderer = AssetManager.LoadAtModule("ArenaItemRenderer", "Arena");
            mListContent.DataProvider = null;
        }
        else if (mTabExchange.value && mSelectTab != mTabExchange)
        {
            mSelectTab = mTabExchange;
            mModel.DoExchangeList();
            mListContent.ItemRenderer = AssetManager.LoadAtModule("ArenaExchangeItemRenderer", "Arena");
            mListContent.DataProvider = null;
        }
        else if (mTabRank.value && mSelectTab != mTabRank)
        {
            mSelectTab = mTabRank;
            mModel.DoRankingList();
            mListContent.ItemRenderer = AssetManager.LoadAtModule("ArenaRankItemRenderer", "Arena");
            mListContent.DataProvider = null;
        }
    }

    void OnChallengeList(object data)
    {
        getRewardTime.text = TimeHelper.GetString(mModel.ctime);
        // Removing the handler before adding it avoids stacking a second one-second timer when the
        // list reloads.
        UpdateManager.GetInstance().RemoveTimerHandler(TimerHander);
        UpdateManager.GetInstance().AddTimerHandler(TimerHander, 1, -1);

        arenaInfo.gameObject.SetActive(true);
        rankInfo.gameObject.SetActive(false);
        exchangeInfo.gameObject.SetActive(false);
        mListContent.DataProvider = data as ListCollection;



        // Finds the player's own row by user id.
        for (int i = 0; i < mListContent.DataProvider.Count; i++)
        {

            ArenaDefianterInfoValue arenaValue = mListContent.DataProvider[i] as ArenaDefianterInfoValue;
            if (arenaValue.userid == ModelManager.GetModel<GlobalModel>().User.id)
            {
                mAreanNowItemValue = arenaValue;
                // The scroll offset brings the player's row near the top. Index 0 stays at 0,
                // other rows scroll to the row above, and the row is capped at 16. For example,
                // index 5 with an itemSize of 100 gives 400, so the target y is 400 - 284 = 116.
                int position = mListContent.itemSize * (i == 0 ? i : (i > 16 ? 16 : i - 1));
                SpringPanel.Begin(mListScrollView.gameObject, new Vector3(0, position - 284), 8);

                // At most the first two reward entries are written, into rewardNum[0] and
                // rewardNum[1].
                for (int k = 0; k < mAreanNowItemValue.reward.Length; k++)
                {
                    if (k > 1)
                    {
                        break;
                    }

                    ResourceValue res = ObjectHelper.Get<ResourceValue>(mAreanNowItemValue.reward[k]);

                    rewardNum[k].text = res.num.ToString();
                }
                break;
            }
        }

        updateUserInfo();
    }

    void OnRnakList(object data)
    {
        rankInfo.gameObject.SetActive(true);
        arenaInfo.gameObject.SetActive(false);
        exchangeInfo.gameObject.SetActive(false);
        updateUserInfo();

        mListContent.DataProvider = data as ListCollection;
    }

    void OnExchangeList(object data)
    {
        // The reply is applied only while the exchange tab is selected, so a late reply cannot
        // replace another tab's list. The red dot is updated either way.
        if (mTabExchange.value)
        {
            exchangeInfo.gameObject.SetActive(true);
            rankInfo.gameObject.SetActive(false);
            arenaInfo.gameObject.SetActive(false);
            updateUserInfo();
            mListCollection.Clear();
            mListCollection = data as ListCollection;
            // Items are sorted with ArenaStoreComparer before display.
            mListCollection.Sort(ArenaStoreComparer.Instance);
            mListContent.DataProvider = mListCollection;

        }
        SetExchangeGoodRed();

    }

    void updateUserInfo()
    {

        reputationNum.text = "聲望:" + mModel.athleticsVal.score;
        enduranceNum.text = "耐力:" + GlobalModel.GetUser().endurace + "/" + GlobalModel.GetUser().endu_max;
        silverNum.text = GlobalModel.GetUser().silver.ToString();
        goldNum.text = GlobalModel.GetUser().gold.ToString();
        curRankNum.text = "我的排名:[FFFF00]" + mModel.athleticsVal.order_num + "[-]";
        rankRankNum.text = "歷史最高排名: [FFFF00]" + mModel.athleticsVal.max_order + "[-]";

        exchangeReputationNum.text = mModel.athleticsVal.score.ToString();
        exchangeBadgeNum.text = mModel.athleticsVal.medal.ToString();


    }

    void OnClose()
    {
        AudioManager.PlayButtonSound();
        ModuleManager.Show("Activity");
    }

    void OnTimeClick()
    {
        AudioManager.PlayButtonSound();
        Alert.Show("競技場會在每天的22點發放獎勵", string.Empty, 1u, null, null);
    }

    /// <summary>
    /// While the model's ctime is positive, it counts down one second per tick. After that, the
    /// label shows the time left until mToTime; for example, at 21:30:00 it shows 00:30:00.
    /// </summary>
    void TimerHander()
    {
        if (mModel.ctime > 0)
        {
            mModel.ctime--;
            getRewardTime.text = TimeHelper.GetString(mModel.ctime);
        }
        else
        {
            mNowTime = mNowTime.AddSeconds(1);

            // When the clock reaches 22:00 exactly, the target moves to the next day.
            if (mNowTime.Equals(mToTime))
            {
                mToTime = mToTime.AddDays(1);
            }

            TimeSpan from = new TimeSpan(mNowTime.Ticks);
            TimeSpan to = new TimeSpan(mToTime.Ticks);

            // Duration makes the difference positive, and the first eight characters of the
            // TimeSpan string are hh:mm:ss.
            TimeSpan diff = from.Subtract(to).Duration();
            getRewardTime.text = diff.ToString().Substring(0, 8);

        }
    }

    void OnUpdateUser(object obj)
    {
        enduranceNum.text = "耐力:" + GlobalModel.GetUser().endurace + "/" + GlobalModel.GetUser().endu_max;
        silverNum.text = GlobalModel.GetUser().silver.ToString();
        goldNum.text = GlobalModel.GetUser().gold.ToString();
    }

    void OnHideArenaRank(object obj)
    {
        // Looks three parents up for a RewardPopup clone and hides it. The reference is kept so
        // the win effect can show the popup again.
        rewardGo = UnityHelper.GetObject(this.transform.parent.parent.parent, "RewardPopup(Clone)");
        if (rewardGo != null)
        {
            rewardGo.SetActive(false);
        }
    }

    void OnExchangeFail(object obj)
    {
        mRedeemReputationNum = 0;
        mExchangeBadgeNum = 0;

    }

    void OnChangeMyRank(object obj)
    {
        // The effect plays only if the target's rank number is lower than the player's. For
        // example, a player at 120 beating a target at 80 plays it, while a player at 50 beating
        // 80 returns.
        if (mAreanNowItemValue.order_num <= (mArenaTargetItem.Data as ArenaDefianterInfoValue).order_num)
        {
            return;
        }
        AreanEffectValue areanEffect = new AreanEffectValue();
        areanEffect.enemyValue = mArenaTargetItem.Data as ArenaDefianterInfoValue;
        areanEffect.myValue = mAreanNowItemValue;

        float height = Config.DesignWidth * Screen.height / Screen.width;
        // The effect height is the visible design height minus 408.
        areanEffect.height = height - 408;

        AudioManager.PlayButtonSound();


        // When no effect exists, one is created from the ArenaEffect prefab, with
        // AreanWinEffectController attached by name and its trigger routed back here.
        if (mArenaWinEffect == null)
        {
            GameObject prefab = Load("ArenaEffect");
            GameObject effect = NGUITools.AddChild(gameObject, prefab);
            effect.SetActive(true);
            mArenaWinEffect = ScriptManager.AddScript(effect, "AreanWinEffectController");
            mArenaWinEffect.onTrigger = OnAreanWinEffectTrigger;
        }

        mArenaWinEffect.Data = areanEffect;
        mArenaWinEffect.Call("Show");
    }

    void OnAreanWinEffectTrigger(string type, object data)
    {
        // After the win effect, a hidden reward popup is shown again; otherwise the challenge list
        // is reloaded to show the new rank.
        if (rewardGo != null)
        {
            rewardGo.SetActive(true);
        }
        else
        {
            mModel.DoChallengeList();
        }
    }

    void ChangeMyRankFinish()
    {
        mModel.DoChallengeList();
    }

    void ShowEnrtyEffect()
    {
    }

    void OnMutiFightSuccess(object data)
    {

        List<ResourceValue> list = data as List<ResourceValue>;
        // The popup appears only for a non-empty list of ResourceValue rewards.
        if (list != null && list.Count > 0)
        {
            RewardPopup.Show(list, null, string.Empty, 95, 0, "確 定");
        }
    }

    void SetExchangeGoodRed()
    {
        // Sets the Red child of the exchange tab from the model's red-dot check.
        bool b = mModel.CheckExchangeGoodsRedDot();
        UnityHelper.GetObject(mTabExchange, "Red").SetActive(b);
    }
}
