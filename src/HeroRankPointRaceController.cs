/*
 * Drives a two-mode ranked-battle screen whose tab labels, lists and buttons depend on
 * mHeroRankModel.BattleType (1 or 2). Start finds the NGUI widgets, hooks every child toggle and
 * the buttons, and registers ten named observers on HeroRankModel. Requests go out through the
 * model's Do methods, and their results come back through those observers. Every tab shares one
 * ListCollection bound to one UIListContent, so each handler clears it and swaps the renderer,
 * item size and offset. CommitData needs both Start and the Data setter to have run, which mIsInit
 * coordinates. OnDestroy removes the same observers and the countdown timer.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class HeroRankPointRaceController : Controller
{
    private GameObject mGoToggle;
    private GameObject mGoUserInfo;
    private GameObject mGoBottom;
    private HeroRankFamousContrller mFamousController;
    private UIToggle[] mToggles;
    private UISprite mSprHead;
    private UISprite mVipNumber1;
    private UISprite mVipNumber2;
    private UILabel mAbility;
    private UILabel mLblName;
    private UILabel mLblMoney;
    private UILabel mLblGold;
    private UILabel mLblPoint;
    private UILabel mLblRank;
    private UILabel mLblTime;

    /// <summary>
    /// Shows either the remaining challenge count or the price of buying one more; UpdateFightNum
    /// rewrites it.
    /// </summary>
    private UILabel mLblNum;
    /// <summary>
    /// Shows free refreshes left or the refresh price; it is visible only when BattleType is 1 (see
    /// CommitData).
    /// </summary>
    private UILabel mLblRefreshTime;
    private UIAddSpriteAtLabel mAddSprite;

    private UIButton mBtnTopBattle;

    private UIListContent mListContent;
    private UIPanel mListPanel;
    private UISprite mSprRewardRedDot;
    /// <summary>
    /// Backing store for Handler; Start copies it into mListContent.eventHandler once, so it has to
    /// be set before Start to reach the list.
    /// </summary>
    private TypeEventHandler mHandler;
    private HeroRankModel mHeroRankModel;
    /// <summary>
    /// Single collection reused by every tab: each handler clears it and refills it before binding
    /// it, so rows from the previous tab never linger.
    /// </summary>
    private ListCollection mListCollection;
    private List<XmlFightPaiweireward> mXmlFightPaiweirewards;
    private List<XmlFightJifenreward> mXmlFightJifenrewards;

    /// <summary>
    /// Latest arena list from the model. UpdateFightNum, OnClickRefresh and OnClickAdd read
    /// mData.otherinfo, so it must be non-null before any of them run.
    /// </summary>
    private OpenEnterArenaListValue mData;
    /// <summary>
    /// False until Start has found the widgets; the Data setter defers CommitData until then, and
    /// Start runs it if Data arrived earlier.
    /// </summary>
    private bool mIsInit = false;
    /// <summary>
    /// All XmlFightJifen rows; the row count caps the purchase counters in UpdateFightNum and is
    /// compared with the VIP limits in OnClickAdd.
    /// </summary>
    private List<XmlFightJifen> mJifenXmls;

    protected override void Start()
    {
        mGoToggle = UnityHelper.GetObject(this.transform, "Toggle");
        mGoBottom = UnityHelper.GetObject(this.transform, "Bottom");
        mGoUserInfo = UnityHelper.GetObject(mGoBottom, "UserInfo");
        mFamousController = UnityHelper.Get<HeroRankFamousContrller>(this.transform, "HeroRankFamousView");
        
        // Toggles come back in hierarchy order, and indexes 0 to 3 are used as fixed tabs
        // throughout (CommitData indexes up to mToggles[3]), so at least four must exist. Index 1
        // also carries the reward red dot.
        mToggles = mGoToggle.GetComponentsInChildren<UIToggle>();
        for (int i=0; i<mToggles.Length; ++i)
        {
            EventDelegate.Add(mToggles[i].onChange, OnChangeToggle);
        }

        mSprHead = UnityHelper.GetSprite(mGoUserInfo, "Head");
        mVipNumber1 = UnityHelper.GetSprite(mGoUserInfo, "Vip/Num1");
        mVipNumber2 = UnityHelper.GetSprite(mGoUserInfo, "Vip/Num2");
        mAbility = UnityHelper.Get<UILabel>(mGoUserInfo, "Ability/Number");
        mLblName = UnityHelper.GetLabel(mGoUserInfo, "Name");
        mLblMoney = UnityHelper.GetLabel(mGoUserInfo, "Money");
        mLblGold = UnityHelper.GetLabel(mGoUserInfo, "Gold");
        mLblPoint = UnityHelper.GetLabel(mGoUserInfo, "Point");
        mLblRank = UnityHelper.GetLabel(mGoUserInfo, "Rank");
        mLblTime = UnityHelper.GetLabel(mGoUserInfo, "Time");

        mLblNum = UnityHelper.GetLabel(mGoBottom, "Num");
        mLblRefreshTime = UnityHelper.GetLabel(mGoBottom, "RefreshTime");
        mBtnTopBattle = UnityHelper.GetButton(mGoBottom, "TopBattle");
        UnityHelper.GetLabel(mGoBottom, "RefreshTime/Refresh/Label").text = "重新整理";
        mSprRewardRedDot = UnityHelper.GetSprite(mToggles[1].gameObject, "RedDot");

        mListContent = UnityHelper.Get<UIListContent>(this.transform, "ScrollView/ListContent");
        // Copied once here; a later change to Handler does not reach the list.
        mListContent.eventHandler = Handler;
        mListPanel = UnityHelper.Get<UIPanel>(this.transform, "ScrollView");

        // Sizes the clip region for whichever toggle starts selected, before any data is bound.
        InitializeData();

        EventDelegate.Add(UnityHelper.GetButton(mGoUserInfo, "Desc").onClick, OnClickDesc);
        EventDelegate.Add(UnityHelper.GetButton(mGoBottom, "RefreshTime/Refresh").onClick, OnClickRefresh);
        EventDelegate.Add(UnityHelper.GetButton(mGoBottom, "Add").onClick, OnClickAdd);
        EventDelegate.Add(mBtnTopBattle.onClick, OnClickTopBattle);

        // Observers are registered only after every widget field is filled, because each handler
        // writes to those widgets.
        mHeroRankModel = ModelManager.GetModel<HeroRankModel>();
        mHeroRankModel.AddObserver("Open_Hero_Rank_Reward_Succeed", OpenHeroRankRewardSucceed);
        mHeroRankModel.AddObserver("Open_Hero_Rank_Store_Succeed", OpenHeroRankStoreSucceed);
        mHeroRankModel.AddObserver("Fight_Hero_Rank_Succeed", FightHeroRankSucceed);
        mHeroRankModel.AddObserver("Add_Hero_Rank_Time_Succeed", AddHeroRankTimeSucceed);
        mHeroRankModel.AddObserver("Get_Hero_Rank_Rank_Succeed", GetHeroRankRankSucceed);
        mHeroRankModel.AddObserver("Update_Hero_Rank_Info_Succeed", UpdateHeroRankInfoSucceed);
        mHeroRankModel.AddObserver("Get_Hero_Rank_Reward_Succeed", GetHeroRankRewardSucceed);
        mHeroRankModel.AddObserver("Get_Hero_Rank_Battle_Record_Succeed", GetHeroRankBattleRecordSucceed);
        mHeroRankModel.AddObserver("Buy_Hero_Rank_Store_Succeed", BuyHeroRankStoreSucceed);
        mHeroRankModel.AddObserver("Get_Hero_Rank_Famous_Succeed", GetHeroRankFamousSucceed);

        mListCollection = new ListCollection();
        // The XML tables load before the deferred CommitData below, since CommitData ends in
        // UpdateFightNum, which reads mJifenXmls.Count.
        mJifenXmls = XmlModel.GetAll<XmlFightJifen>();
        mXmlFightPaiweirewards = XmlModel.GetAll<XmlFightPaiweireward>();
        mXmlFightJifenrewards = XmlModel.GetAll<XmlFightJifenreward>();
        if (!mIsInit && mData != null)
        {
            CommitData();
        }
        // Set after the deferred commit, so every later Data assignment commits immediately.
        mIsInit = true;
        base.Start();
    }

    /// <summary>
    /// Removes the same ten observers added in Start. It also clears the model's cached lists, so
    /// the fame tab (which tests ListHeroRankFamous for null) requests again on the next open.
    /// </summary>
    private void OnDestroy()
    {
        if (mHeroRankModel != null)
        {
            mHeroRankModel.RemoveObserver("Open_Hero_Rank_Reward_Succeed", OpenHeroRankRewardSucceed);
            mHeroRankModel.RemoveObserver("Open_Hero_Rank_Store_Succeed", OpenHeroRankStoreSucceed);
            mHeroRankModel.RemoveObserver("Fight_Hero_Rank_Succeed", FightHeroRankSucceed);
            mHeroRankModel.RemoveObserver("Add_Hero_Rank_Time_Succeed", AddHeroRankTimeSucceed);
            mHeroRankModel.RemoveObserver("Get_Hero_Rank_Rank_Succeed", GetHeroRankRankSucceed);
            mHeroRankModel.RemoveObserver("Update_Hero_Rank_Info_Succeed", UpdateHeroRankInfoSucceed);
            mHeroRankModel.RemoveObserver("Get_Hero_Rank_Reward_Succeed", GetHeroRankRewardSucceed);
            mHeroRankModel.RemoveObserver("Get_Hero_Rank_Battle_Record_Succeed", GetHeroRankBattleRecordSucceed);
            mHeroRankModel.RemoveObserver("Buy_Hero_Rank_Store_Succeed", BuyHeroRankStoreSucceed);
            mHeroRankModel.RemoveObserver("Get_Hero_Rank_Famous_Succeed", GetHeroRankFamousSucceed);

            mHeroRankModel.ListOpenWinArenaValue = null;
            mHeroRankModel.ShopArenaListValue = null;
            mHeroRankModel.ListHeroRankFamous = null;
        }
        // Removed unconditionally; this also covers the case where CommitData never added the
        // timer.
        UpdateManager.GetInstance().RemoveTimerHandler(UpdateTimer);
    }

    /// <summary>
    /// Rebuilds the list only while toggle 1 is selected, but recomputes the red dot every time.
    /// Example: reach values 0, 1, 2 with BattleType 1 turn the dot on; any other BattleType keeps
    /// it off.
    /// </summary>
    void OpenHeroRankRewardSucceed(object data = null)
    {
        List<OpenWinArenaValue> listWinArena = mHeroRankModel.ListOpenWinArenaValue;
        if (mToggles[1].value)
        {
            mListCollection.Clear();
            if (listWinArena != null && listWinArena.Count > 0)
            {
                for (int i=0; i<listWinArena.Count; ++i)
                {
                    HeroRankWinItemValue value = new HeroRankWinItemValue();
                    value.info = listWinArena[i];
                    // Each row gets its own copy of the model's current WinNum alongside the
                    // entry.
                    value.winNum = mHeroRankModel.WinNum;
                    mListCollection.Add(value);
                }
            }
            
            // Across this file the list's y offset is about minus half the item size (215 to -108,
            // 180 to -90, 170 to -85, 158 to -79), so change the two values together.
            mListContent.itemSize = 215;
            mListContent.transform.localPosition = new Vector3(0, -108);
            mListContent.ItemRenderer = AssetManager.LoadAtModule("HeroRankWinRewardItemRender", "HeroRank");
            mListContent.DataProvider = mListCollection;
        }

        bool isReward = false;
        if (mHeroRankModel.BattleType == 1 && listWinArena != null && listWinArena.Count > 0)
        {
            for (int i = 0; i < listWinArena.Count; ++i)
            {
                if (listWinArena[i].reach == 1)
                {
                    isReward = true;
                    break;
                }
            }
        }

        mSprRewardRedDot.gameObject.SetActive(isReward && mHeroRankModel.BattleType == 1);
    }

    /// <summary>
    /// Unlike the reward handler, this one does not check which toggle is on; it always replaces
    /// the list with store items.
    /// </summary>
    void OpenHeroRankStoreSucceed(object data = null)
    {
        List<ShopArenaItemValue> listStore = mHeroRankModel.ShopArenaListValue;
        mListCollection.Clear();
        if (listStore != null && listStore.Count > 0)
        {
            for (int i=0; i<listStore.Count; ++i)
            {
                mListCollection.Add(listStore[i]);
            }
        }

        mListContent.itemSize = 215;
        mListContent.transform.localPosition = new Vector3(0, -108);
        mListContent.ItemRenderer = AssetManager.LoadAtModule("HeroRankStoreItemRender", "HeroRank");
        mListContent.DataProvider = mListCollection;
    }

    /// <summary>
    /// The list refresh waits 0.2 seconds through UIDelayCall. Meanwhile, the battle key goes to
    /// the report call for BattleType 1 and to the top-battle record check for any other type.
    /// </summary>
    void FightHeroRankSucceed(object data)
    {
        ArenaResultValue value = data as ArenaResultValue;
        UIDelayCall.Begin(this.gameObject, 0.2f, UpdateData);
        if (mHeroRankModel.BattleType == 1)
        {
            mHeroRankModel.DoStartReportBattle(value.battle_key);
        }
        else
        {
            mHeroRankModel.DoCheckTopBattleRecord(value.battle_key);
        }
    }

    /// <summary>
    /// After refreshing the rank, money and counters, it asks for the win rewards again, so
    /// OpenHeroRankRewardSucceed recomputes the red dot.
    /// </summary>
    void UpdateHeroRankInfoSucceed(object data)
    {
        mLblRank.text = "排名: " + mHeroRankModel.SelfRank.ToString();
        mData = mHeroRankModel.OpenEnterArenaListValue;
        mLblMoney.text = "真氣: " + mHeroRankModel.Money.ToString();
        UpdateFightNum();

        // When toggle 1 is not selected, the resulting callback only updates the red dot and
        // leaves the current list alone.
        mHeroRankModel.DoOpenHeroRankReward(mHeroRankModel.BattleType);
    }

    /// <summary>
    /// Expects the list to hold HeroRankWinItemValue rows; each row's reach is refreshed from the
    /// model entry with the same id, and the red dot is recomputed from the refreshed values before
    /// the reward popup appears.
    /// </summary>
    void GetHeroRankRewardSucceed(object data)
    {
        List<ResourceValue> listReward = data as List<ResourceValue>;
        bool isReward = false;
        for (int i=0; i<mListContent.DataProvider.Count; ++i)
        {
            HeroRankWinItemValue value = mListContent.DataProvider[i] as HeroRankWinItemValue;
            for (int j = 0; j < mHeroRankModel.ListOpenWinArenaValue.Count; ++j)
            {
                if (value.info.id == mHeroRankModel.ListOpenWinArenaValue[j].id)
                {
                    value.info.reach = mHeroRankModel.ListOpenWinArenaValue[j].reach;
                    mListCollection.UpdateItem(value);
                }

                // Tested for every model entry, but it reads the row's own reach, so the outcome
                // depends only on whether any row ends with reach 1.
                if (mHeroRankModel.BattleType == 1 && isReward == false && value.info.reach == 1)
                {
                    isReward = true;
                }
            }
        }

        mSprRewardRedDot.gameObject.SetActive(isReward && mHeroRankModel.BattleType == 1);
        RewardPopup.Show(listReward, null, string.Empty, 95, 0, "確 定");
        mLblMoney.text = "真氣: " + mHeroRankModel.Money.ToString();
    }

    void GetHeroRankBattleRecordSucceed(object data)
    {
        List<ArenaReportItemValue> listItemValue = data as List<ArenaReportItemValue>;
        mListCollection.Clear();
        if (listItemValue != null && listItemValue.Count > 0)
        {
            for (int i=0; i<listItemValue.Count; ++i)
            {
                mListCollection.Add(listItemValue[i]);
            }
        }

        mListContent.itemSize = 158;
        mListContent.transform.localPosition = new Vector3(0, -79);
        mListContent.ItemRenderer = AssetManager.LoadAtModule("HeroRankBattleReportItemRender", "HeroRank");
        mListContent.DataProvider = mListCollection;
    }

    /// <summary>
    /// Does nothing while this object is inactive. The reward counts of the purchased item are
    /// scaled by the bought quantity before the popup shows them.
    /// </summary>
    void BuyHeroRankStoreSucceed(object data)
    {
        if (this.gameObject.activeSelf)
        {
            OpenArenaListValue value = data as OpenArenaListValue;
            for (int i = 0; i < mListContent.DataProvider.Count; ++i)
            {
                ShopArenaItemValue itemValue = mListContent.DataProvider[i] as ShopArenaItemValue;
                if (mHeroRankModel.BuyStoreId == itemValue.id)
                {
                    for (int j = 0; j < itemValue.reward.Count; ++j)
                    {
                        // Writes the scaled count back into the item's own reward entries.
                        // Example: a reward of 5 with BuyStoreNum 3 becomes 15 in the list's data
                        // as well as in the popup.
                        itemValue.reward[j].num = mHeroRankModel.BuyStoreNum * itemValue.reward[j].num;
                    }
                    RewardPopup.Show(itemValue.reward, null, string.Empty, 95, 0, "確 定");
                    break;
                }
            }

            // The returned num becomes the model's Num and is what the money label shows here.
            mHeroRankModel.Num = value.num;
            mLblMoney.text = "真氣: " + value.num.ToString();
        }
    }


    void AddHeroRankTimeSucceed(object data)
    {
        // After buying refreshes or challenges, the counters and labels come from the model's
        // current arena list via UpdateData.
        UpdateData();
    }

    /// <summary>
    /// Casts the payload to OpenArenaTopListValue; a null arenalistvo gives an empty ranking list
    /// rather than an error.
    /// </summary>
    void GetHeroRankRankSucceed(object data)
    {
        mListCollection.Clear();

        mListContent.itemSize = 180;
        mListContent.transform.localPosition = new Vector3(0, -90);
        mListContent.ItemRenderer = AssetManager.LoadAtModule("HeroRankRankItemRender", "HeroRank");
        OpenArenaTopListValue value = data as OpenArenaTopListValue;
        if (value.arenalistvo != null && value.arenalistvo.Count > 0)
        {
            for (int i=0; i<value.arenalistvo.Count; ++i)
            {
                mListCollection.Add(value.arenalistvo[i]);
            }
        }

        mListContent.DataProvider = mListCollection;
    }

    /// <summary>
    /// Used both as an observer and directly from OnChangeToggle when the fame list is already
    /// cached; it reads the list from the model and ignores its argument.
    /// </summary>
    void GetHeroRankFamousSucceed(object data = null)
    {
        List<HeroRankFamousItemValue> listFamous = mHeroRankModel.ListHeroRankFamous;
        mFamousController.gameObject.SetActive(true);
        mFamousController.Data = listFamous;
    }

    /// <summary>
    /// Assumes the list currently holds HeroRankBattleItemValue rows. It copies isf onto each row
    /// whose enemy matches an arena entry by both accountid and serverid, then refreshes counters,
    /// money, points and gold.
    /// </summary>
    void UpdateData()
    {
        mData = mHeroRankModel.OpenEnterArenaListValue;
        for (int i=0; i<mListContent.DataProvider.Count; ++i)
        {
            HeroRankBattleItemValue value = mListContent.DataProvider[i] as HeroRankBattleItemValue;
            for (int j = 0; j < mData.arenalistvo.Count; ++j)
            {
                if (value.enemy.accountid == mData.arenalistvo[j].accountid && value.enemy.serverid == mData.arenalistvo[j].serverid)
                {
                    value.enemy.isf = mData.arenalistvo[j].isf;
                    mListCollection.UpdateItem(value);
                }
            }
        }

        UpdateFightNum();
        mLblMoney.text = "真氣: " + mHeroRankModel.Money.ToString();
        mLblPoint.text = "當前積分: " + mHeroRankModel.Num.ToString();
        mLblGold.text = GlobalModel.GetUser().gold.ToString();
    }

    /// <summary>
    /// Full rebuild of the battle tab: tab captions, user panel, countdown, opponent list and
    /// counters, in that order, all from the model's current arena list.
    /// </summary>
    void CommitData()
    {
        mData = mHeroRankModel.OpenEnterArenaListValue;
        UserValue userValue = GlobalModel.GetUser();
        XmlHero xmlHero = XmlModel.Get<XmlHero>(userValue.hero_id);
        string vipStr = userValue.vip_lv.ToString();

        // BattleType 1 shows the refresh counter and hides the top-battle button; every other type
        // reverses both.
        if (mHeroRankModel.BattleType == 1)
        {
            UnityHelper.GetLabel(mToggles[0], "LabelSelect").text = "積分賽";
            UnityHelper.GetLabel(mToggles[0], "LabelNormal").text = "積分賽";
            UnityHelper.GetLabel(mToggles[1], "LabelSelect").text = "勝場獎勵";
            UnityHelper.GetLabel(mToggles[1], "LabelNormal").text = "勝場獎勵";
            UnityHelper.GetLabel(mToggles[2], "LabelSelect").text = "排行獎勵";
            UnityHelper.GetLabel(mToggles[2], "LabelNormal").text = "排行獎勵";
            UnityHelper.GetLabel(mToggles[3], "LabelSelect").text = "排行";
            UnityHelper.GetLabel(mToggles[3], "LabelNormal").text = "排行";
            mBtnTopBattle.gameObject.SetActive(false);
            mLblRefreshTime.gameObject.SetActive(true);
        }
        else
        {
            UnityHelper.GetLabel(mToggles[0], "LabelSelect").text = "排位賽";
            UnityHelper.GetLabel(mToggles[0], "LabelNormal").text = "排位賽";
            UnityHelper.GetLabel(mToggles[1], "LabelSelect").text = "排行獎勵";
            UnityHelper.GetLabel(mToggles[1], "LabelNormal").text = "排行獎勵";
            UnityHelper.GetLabel(mToggles[2], "LabelSelect").text = "日誌";
            UnityHelper.GetLabel(mToggles[2], "LabelNormal").text = "日誌";
            UnityHelper.GetLabel(mToggles[3], "LabelSelect").text = "名人堂";
            UnityHelper.GetLabel(mToggles[3], "LabelNormal").text = "名人堂";
            mBtnTopBattle.gameObject.SetActive(true);
            mLblRefreshTime.gameObject.SetActive(false);
        }

        mSprHead.spriteName = xmlHero.head_icon;
        // Builds the VIP badge from one sprite per digit. VIP 7 gives "b_vip_7" at x 45 with the
        // second sprite hidden. VIP 12 gives "b_vip_1" at x 33 plus "b_vip_2". Three or more
        // digits match neither branch and leave both sprites as they were.
        if (vipStr.Length == 1)
        {
            mVipNumber1.spriteName = "b_vip_" + vipStr[0];
            mVipNumber1.transform.localPosition = new Vector3(45, 0, 0);
            mVipNumber2.gameObject.SetActive(false);
        }
        else if (vipStr.Length == 2)
        {
            mVipNumber1.spriteName = "b_vip_" + vipStr[0];
            mVipNumber1.transform.localPosition = new Vector3(33, 0, 0);
            mVipNumber2.spriteName = "b_vip_" + vipStr[1];
            mVipNumber2.gameObject.SetActive(true);
        }

	    mAbility.text = StringHelper.FormatNumber(userValue.battle_num);
        mLblName.text = userValue.nickname;
        mLblGold.text = userValue.gold.ToString();
        mLblMoney.text = "真氣: " + mHeroRankModel.Money.ToString();
        mLblPoint.text = "當前積分: " + mHeroRankModel.Num.ToString();
        mLblRank.text = "排名: " + mHeroRankModel.SelfRank.ToString();

        // Removing first means each commit starts with no timer registered, and the timer is added
        // back only while time remains.
        UpdateManager.GetInstance().RemoveTimerHandler(UpdateTimer);
        if (mHeroRankModel.OverTime <= 0)
        {
            mLblTime.text = "結束時間: " + ColorConfig.GreenString + "已結束";
        }
        else
        {
            mLblTime.text = "結束時間: " + ColorConfig.GreenString + TimeHelper.GetString(mHeroRankModel.OverTime);
            UpdateManager.GetInstance().AddTimerHandler(UpdateTimer, 1, -1);
        }

        mListCollection.Clear();
        for (int i=0; i<mData.arenalistvo.Count; ++i)
        {
            HeroRankBattleItemValue value = new HeroRankBattleItemValue();
            value.enemy = mData.arenalistvo[i];
            value.battleType = mHeroRankModel.BattleType;
            // Both accountid and serverid must match, so the same account id on another server is
            // not marked as the player.
            value.isMySelf = mData.selfinfo.accountid == mData.arenalistvo[i].accountid && mData.selfinfo.serverid == mData.arenalistvo[i].serverid;
            mListCollection.Add(value);
        }

        // Recomputes the clip region, since the battle tab uses a different height from the
        // others.
        InitializeData();
        mListContent.itemSize = 180;
        mListContent.transform.localPosition = new Vector3(0, -90);
        mListContent.ItemRenderer = AssetManager.LoadAtModule("HeroRankBattleItemRender", "HeroRank");
        mListContent.DataProvider = mListCollection;
        UpdateFightNum();
    }

    /// <summary>
    /// Writes the label before testing, so the final zero or negative time is shown once before the
    /// timer removes itself.
    /// </summary>
    void UpdateTimer()
    {
        mLblTime.text = "結束時間: " + ColorConfig.GreenString + TimeHelper.GetString(mHeroRankModel.OverTime);
        if (mHeroRankModel.OverTime <= 0)
        {
            UpdateManager.GetInstance().RemoveTimerHandler(UpdateTimer);
        }
    }

    /// <summary>
    /// Clamps both purchase counters to at most Count - 1, so the Count + 1 lookups stay between 1
    /// and Count. Example: with 10 table rows, buy_fight_num 12 becomes 9 and the price comes from
    /// row 10. The clamped value is written back into mData.otherinfo.
    /// </summary>
    private void UpdateFightNum()
    {
        if (mData.otherinfo.buy_flash_num + 1 > mJifenXmls.Count)
        {
            mData.otherinfo.buy_flash_num = mJifenXmls.Count - 1;
        }

        if (mData.otherinfo.buy_fight_num + 1 > mJifenXmls.Count)
        {
            mData.otherinfo.buy_fight_num = mJifenXmls.Count - 1;
        }

        XmlVip xmlVip = XmlModel.Get<XmlVip>(GlobalModel.GetUser().vip_lv);
        XmlFightJifen xmlJifenFight = XmlModel.Get<XmlFightJifen>(mData.otherinfo.buy_fight_num + 1);
        // A missing row gives a price of 0. This value, refreshMoney, feeds the challenge-count
        // label.
        int refreshMoney = xmlJifenFight == null ? 0 : xmlJifenFight.fight_buy;
        // A green remaining count is shown while fight_num is positive; otherwise the purchase
        // price is shown with the {daoju_07} token, and the label's UIAddSpriteAtLabel is
        // refreshed after each change.
        mLblNum.text = mData.otherinfo.fight_num > 0 ? ColorConfig.GreenString + "今日剩餘次數: " + mData.otherinfo.fight_num : "購買挑戰次數: {daoju_07}" + refreshMoney;
        mLblNum.GetComponent<UIAddSpriteAtLabel>().Refresh();

        XmlFightJifen xmlJifenRefresh = XmlModel.Get<XmlFightJifen>(mData.otherinfo.buy_flash_num + 1);
        // fightMoney holds the refresh price and feeds the refresh label, the reverse of what the
        // names suggest.
        int fightMoney = xmlJifenRefresh == null ? 0 : xmlJifenRefresh.refresh_buy;
        mLblRefreshTime.text = mData.otherinfo.flash_num > 0 ? "免費重新整理次數: " + mData.otherinfo.flash_num : "購買: {daoju_07}" + fightMoney;
        mLblRefreshTime.GetComponent<UIAddSpriteAtLabel>().Refresh();
    }

    /// <summary>
    /// Fits the list's clip height to the screen. The design width is scaled by the screen's aspect
    /// in integer math, and the height is then reduced by 467 on the battle tab or by 292 on the
    /// others. Example: height 1280 on the battle tab gives w 813 and y -411.5. The bottom bar is
    /// shown only on the battle tab.
    /// </summary>
    void InitializeData()
    {
        int height = Config.DesignWidth * Screen.height / Screen.width;
        Vector4 origin = new Vector4();
        origin.x = mListPanel.baseClipRegion.x;
        origin.z = mListPanel.baseClipRegion.z;
        if (mToggles[0].value)
        {
            origin.w = height - 455 + 8 - 40 + 20;
        }
        else
        {
            origin.w = height - 375 + 8 - 40 + 115;
        }
        // w is a float, so half of an odd height keeps its .5; the extra -5 shifts the region
        // slightly down.
        origin.y = -origin.w / 2 - 5;
        mListPanel.baseClipRegion = origin;
        mGoBottom.gameObject.SetActive(mToggles[0].value);
    }

    /// <summary>
    /// Hides the fame subview and stops its timer first, then fills the list for whichever toggle
    /// is now on, and finally re-sizes the clip region.
    /// </summary>
    void OnChangeToggle()
    {
        if (mFamousController != null)
        {
            mFamousController.gameObject.SetActive(false);
            mFamousController.SetUpdateTimerStatue(false);
        }

        if (mToggles[0].value)
        {
            // Uses the cached arena list when there is one; otherwise it asks the server, and the
            // list is filled once the arena data reaches this controller through Data.
            if (mHeroRankModel.OpenEnterArenaListValue == null)
            {
                mHeroRankModel.DoOpenHeroRankBattle(mHeroRankModel.BattleType, 0);
            }
            else
            {
                CommitData();
            }
        }
        else if (mToggles[1].value)
        {
            if (mHeroRankModel.BattleType == 1)
            {
                mHeroRankModel.DoOpenHeroRankReward(mHeroRankModel.BattleType);
            }
            else if (mHeroRankModel.BattleType == 2)
            {
                mListCollection.Clear();
                mListContent.itemSize = 170;
                mListContent.transform.localPosition = new Vector3(0, -85);
                mListContent.ItemRenderer = AssetManager.LoadAtModule("HeroRankRankRewardItemRenderer", "HeroRank");
                // Turns the sorted reward rows into rank bands. The first row covers just its own
                // id. For each later row, rank1 works out to the previous id plus one whichever
                // branch runs, and rank2 is the row's own id. Example: ids 1, 2, 3, 10, 50 give
                // bands 1, 2, 3, 4 to 10 and 11 to 50.
                for (int i=0; i<mXmlFightPaiweirewards.Count; ++i)
                {
                    HeroRankRankRewardItemValue value = new HeroRankRankRewardItemValue();
                    if (i == 0)
                    {
                        value.rank1 = mXmlFightPaiweirewards[i].id;
                        value.rank2 = mXmlFightPaiweirewards[i].id;
                        value.reward = mXmlFightPaiweirewards[i].reward;
                        value.chenghao = mXmlFightPaiweirewards[i].chenghao;
                    }
                    else
                    {
                        if (mXmlFightPaiweirewards[i].id - mXmlFightPaiweirewards[i - 1].id == 1)
                        {
                            value.rank1 = mXmlFightPaiweirewards[i].id;
                        }
                        else
                        {
                            value.rank1 = mXmlFightPaiweirewards[i - 1].id + 1;
                        }
                        value.rank2 = mXmlFightPaiweirewards[i].id;
                        value.reward = mXmlFightPaiweirewards[i].reward;
                        value.chenghao = mXmlFightPaiweirewards[i].chenghao;
                    }
                    mListCollection.Add(value);
                }
                mListContent.DataProvider = mListCollection;
            }
        }
        else if (mToggles[2].value)
        {
            if (mHeroRankModel.BattleType == 1)
            {
                mListCollection.Clear();
                mListContent.itemSize = 170;
                mListContent.transform.localPosition = new Vector3(0, -85);
                mListContent.ItemRenderer = AssetManager.LoadAtModule("HeroRankRankRewardItemRenderer", "HeroRank");
                // Same banding as the BattleType 2 reward tab, using the points reward table and
                // without the title field.
                for (int i = 0; i < mXmlFightJifenrewards.Count; ++i)
                {
                    HeroRankRankRewardItemValue value = new HeroRankRankRewardItemValue();
                    if (i == 0)
                    {
                        value.rank1 = mXmlFightJifenrewards[i].id;
                        value.rank2 = mXmlFightJifenrewards[i].id;
                        value.reward = mXmlFightJifenrewards[i].reward;
                    }
                    else
                    {
                        if (mXmlFightJifenrewards[i].id - mXmlFightJifenrewards[i - 1].id == 1)
                        {
                            value.rank1 = mXmlFightJifenrewards[i].id;
                        }
                        else
                        {
                            value.rank1 = mXmlFightJifenrewards[i - 1].id + 1;
                        }
                        value.rank2 = mXmlFightJifenrewards[i].id;
                        value.reward = mXmlFightJifenrewards[i].reward;
                    }
                    mListCollection.Add(value);
                }
                mListContent.DataProvider = mListCollection;
            }
            else
            {
                mHeroRankModel.DoHeroRankBattleRecord();
            }
        }
        else if (mToggles[3].value)
        {
            if (mHeroRankModel.BattleType == 2)
            {
                // The list is emptied and rebound before the fame view opens, so rows from the
                // previous tab do not show behind it.
                mListCollection.Clear();
                mListContent.DataProvider = mListCollection;
                // A null cache (for example after OnDestroy) triggers a request; otherwise the
                // cached list is shown at once through the observer method.
                if (mHeroRankModel.ListHeroRankFamous == null)
                {
                    mHeroRankModel.DoGetHeroRankFamous();
                }
                else
                {
                    GetHeroRankFamousSucceed(null);
                }
            }
            else
            {
                mHeroRankModel.DoGetHeroRankRank();
            }
        }

        // Runs after every toggle change, including the branches that only send a request.
        InitializeData();
    }

    /// <summary>
    /// BattleType 1 shows the text covering both phases; any other type shows only the second
    /// phase's text.
    /// </summary>
    void OnClickDesc()
    {
        string msg = "積分賽賽程介紹\n1、比賽階段\n每週一00：00至週五23：00是積分賽挑戰時間，戰勝不同的對手會獲得不同的積分和鬥魂獎勵，鬥魂可用來兌換各種強力獎勵。每日勝利場次達到目標也有鬥魂獎勵。週五23：00將會通過領獎中心傳送排名獎勵。\n休戰階段\n每週五23：00至週日23：59為積分賽休戰階段，休戰期間不能進入積分賽介面。\n2、挑戰規則\n每天有15次免費重新整理次數和15次免費挑戰次數，免費重新整理次數用完後可使用元寶重新整理對手。\n挑戰對手次數也可用元寶購買，每日24點將重置次數（VIP等級越高，每日可購買次數越多）。\n3、晉級規則\n積分賽結束後，排行前500名的玩家獲得參加當屆排位賽資格，同時週五23：00每個區服競技場前6名（等級達到70級或以上）也獲得參加當屆爭霸賽的資格。\n\n排位賽賽程介紹\n1、籌備階段\n每週五23：00至週六6：00為排位賽籌備階段，此階段排位賽無法進入。每週五23：00積分賽排名前500的玩家和各區競技場排名前6的玩家（等級達到70級或以上）將進入排位賽。\n分組階段\n排位賽會將區服時間相近100名玩家分到同一組比賽。（最後不足100人的玩家將合併到前一組）\n排位階段\n每週六6：00至週日23：00為排位階段，此階段玩家可在排位賽挑戰區擊敗對手獲得更高的名次，也可在排位強者區觀摩大神的風采。週日23：00將會通過領獎中心傳送排名獎勵。排名靠前的玩家更可以獲得英雄稱號。\n休戰階段\n每週日23：00至下週五23：00為排位賽休戰階段，休戰期間不能進入排位賽介面。\n2、挑戰規則\n每天有15次免費挑戰次數，挑戰次數用完後可用元寶購買（VIP等級越高，每日可購買次數越多）\n3、獎勵規則\n排位賽中戰鬥勝利可以獲得100鬥魂，失敗可獲得10鬥魂，排位賽結束後可根據排位賽排名領取排行獎勵。\n4、排位強者\n排位賽中前20名排名發生變化的戰鬥，將會以入影的形式儲存在排位強者中供大家參考學習，想一覽大神的風采不要忘記來看喔。";
        string msg2 = "排位賽賽程介紹\n1、籌備階段每週五23：00至週六6：00為排位賽籌備階段，此階段排位賽無法進入。每週五23：00積分賽排名前500的玩家和各區競技場排名前6的玩家（等級達到70級或以上）將進入排位賽。\n分組階段\n排位賽會將區服時間相近100名玩家分到同一組比賽。（最後不足100人的玩家將合併到前一組）\n排位階段\n每週六6：00至週日23：00為排位階段，此階段玩家可在排位賽挑戰區擊敗對手獲得更高的名次，也可在排位強者區觀摩大神的風采。週日23：00將會通過領獎中心傳送排名獎勵。排名靠前的玩家更可以獲得英雄稱號。\n休戰階段\n每週日23：00至下週五23：00為排位賽休戰階段，休戰期間不能進入排位賽介面。\n2、挑戰規則\n每天有15次免費挑戰次數，挑戰次數用完後可用元寶購買（VIP等級越高，每日可購買次數越多）\n3、獎勵規則\n排位賽中戰鬥勝利可以獲得100鬥魂，失敗可獲得10鬥魂，排位賽結束後可根據排位賽排名領取排行獎勵。\n4、排位強者\n排位賽中前20名排名發生變化的戰鬥，將會以入影的形式儲存在排位強者中供大家參考學習，想一覽大神的風采不要忘記來看喔。";
        if (mHeroRankModel.BattleType == 1)
        {
            ExplainPopup.Show(msg);
        }
        else
        {
            ExplainPopup.Show(msg2);
        }

    }

    /// <summary>
    /// Free refreshes go straight to the model. Otherwise a confirmation shows the price from row
    /// buy_flash_num + 1, and DoAddHeroRankTime(1, 0) is sent only when the dialog reports 1. The
    /// result comes back through AddHeroRankTimeSucceed.
    /// </summary>
    void OnClickRefresh()
    {
        if (mData.otherinfo.flash_num > 0)
        {
            mHeroRankModel.DoRefreshRankEnemy(mHeroRankModel.BattleType);
        }
        else
        {
            XmlFightJifen xmlJifen = XmlModel.Get<XmlFightJifen>(mData.otherinfo.buy_flash_num + 1);
            Alert.Show("購買重新整理數需要花費" + xmlJifen.refresh_buy + "元寶，是否購買?", "提示", 3, null, (detail) =>
            {
                if (detail == 1)
                {
                    mHeroRankModel.DoAddHeroRankTime(1, 0);
                }
            });
        }
    }

    /// <summary>
    /// Purchases are blocked while any challenges remain. Otherwise the number already bought is
    /// compared with the VIP cap for the current type: jifen_times for type 1, paiwei_times for
    /// type 2.
    /// </summary>
    void OnClickAdd()
    {
        if (mData.otherinfo.fight_num > 0)
        {
            LabelAlert.Show("您還有挑戰次數，不需要購買", null);
        }
        else
        {
            XmlVip xmlVip = XmlModel.Get<XmlVip>(GlobalModel.GetUser().vip_lv);
            if (mHeroRankModel.BattleType == 1)
            {
                if (mData.otherinfo.buy_fight_num >= xmlVip.jifen_times)
                {
                    // At the cap, a cap below the table's row count means a higher VIP level
                    // unlocks more purchases, so the VIP prompt appears. Example: 10 rows, cap 5,
                    // 5 bought gives the VIP prompt; cap 10 with 10 bought says today's purchases
                    // are used up.
                    if (xmlVip.jifen_times < mJifenXmls.Count)
                    {
                        Alert.Show("請提高vip等級,可購買更多次數", string.Empty, 1, null, null);
                    }
                    else
                    {
                        LabelAlert.Show("今天購買挑戰次數已用完", null);
                    }
                }
                else
                {
                    // The price comes from the row after the purchases already made; confirming
                    // sends DoAddHeroRankTime(2, 0).
                    XmlFightJifen xmlJifen = XmlModel.Get<XmlFightJifen>(mData.otherinfo.buy_fight_num + 1);
                    Alert.Show("購買挑戰次數需要花費" + xmlJifen.fight_buy + "元寶，是否購買?", "提示", 3, null, (detail) =>
                    {
                        if (detail == 1)
                        {
                            mHeroRankModel.DoAddHeroRankTime(2, 0);
                        }
                    });
                }
            }
            else if (mHeroRankModel.BattleType == 2)
            {
                if (mData.otherinfo.buy_fight_num >= xmlVip.paiwei_times)
                {
                    if (xmlVip.paiwei_times < mJifenXmls.Count)
                    {
                        Alert.Show("請提高vip等級,可購買更多次數", string.Empty, 1, null, null);
                    }
                    else
                    {
                        LabelAlert.Show("今天購買挑戰次數已用完", null);
                    }
                }
                else
                {
                    XmlFightJifen xmlJifen = XmlModel.Get<XmlFightJifen>(mData.otherinfo.buy_fight_num + 1);
                    Alert.Show("購買挑戰次數需要花費" + xmlJifen.fight_buy + "元寶，是否購買?", "提示", 3, null, (detail) =>
                    {
                        if (detail == 1)
                        {
                            mHeroRankModel.DoAddHeroRankTime(2, 0);
                        }
                    });
                }
            }
        }
    }

    void OnClickTopBattle()
    {
        mHeroRankModel.DoGetHeroRankTopBattleRecord();
    }

    /// <summary>
    /// Read only in Start, where it becomes the list's event handler.
    /// </summary>
    public TypeEventHandler Handler
    {
        get { return mHandler; }
        set { mHandler = value; }
    }

    /// <summary>
    /// Write-only. Before Start it just stores the value for Start to commit; afterwards each
    /// assignment rebuilds the battle tab at once.
    /// </summary>
    public OpenEnterArenaListValue Data
    {
        set
        {
            mData = value;
            if (mIsInit)
            {
                CommitData();
            }
        }
    }
}
