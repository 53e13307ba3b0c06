/*
 * Drives the dojo battle screen: six opponent cards, challenge and refresh counters, a reward item
 * and a family ranking list. Data arrives through the Data setter or from model events, and
 * CommitData rebuilds every view from mData, but only after Start has run InitEvent and InitView.
 * Button clicks send model requests, and each matching success event does one of three things. It
 * redraws from a fresh WarHeroInfoValue, patches counters in place, or requests battle info and
 * win awards again. Every request sends the model's WarJodo as the dojo id.
 */
using System;
using UnityEngine;

public class WarFamilyBattleSelectController : Controller {
    bool mIsInit;
    GameObject mGoGrid;
    /// <summary>
    /// Six fixed card positions, paired by index with mPosY: two rows of three with the middle card
    /// further out. After the +14 offset applied in InitView, card 1 sits at (0, 239) and card 4 at
    /// (0, -211).
    /// </summary>
    int[] mPosX = new int[] { -205, 0, 205, -205, 0, 205 };
    int[] mPosY = new int[] { 170, 225, 170, -170, -225, -170 };
    GameObject mGoCenter;
    GameObject mGoBottom;
    UIGoodsItemRenderer mItem;
    UIWarFamilyBattleSelectItemRenderer[] mItems;
    UILabel mLblBattleTimes;
    UILabel mLblTimes;
    UIButton mBtnBuyBattleTimes;
    UIButton mBtnOneKeyBattle;
    UIListContent mListContent;
    UILabel mLblRank;
    UILabel mLblScore;
    WarFamilyModel mWarFamilyModel;
    ListCollection mListCollection;
    WarHeroInfoValue mData;
    /// <summary>
    /// Id of the opponent most recently challenged through Handler.
    /// </summary>
    int mBattleId;
    protected override void Start() {
        InitEvent();
        InitView();
        mIsInit = true;
        // CommitData dereferences mData, so Start commits only when the setter already supplied
        // data; otherwise the first commit comes from the setter or an event.
        if (mData != null) {
            CommitData();
        }
        base.Start();
    }
    void InitEvent() {
        mWarFamilyModel = ModelManager.GetModel<WarFamilyModel>();
        mWarFamilyModel.AddObserver("RefreshWarFamilyBattleInfo", OnRefreshWarFamilyBattleInfoSucceed);
        mWarFamilyModel.AddObserver("GoldWarFamilyBattleNum", OnGoldWarFamilyBattleNumSucceed);
        mWarFamilyModel.AddObserver("BattleWarFamilyArmy", OnBattleWarFamilyArmySucceed);
        mWarFamilyModel.AddObserver("BattleWarFamilyAuto", OnBattleWarFamilyAutoSucceed);
    }
    void InitView() {
        mGoBottom = UnityHelper.GetObject(transform, "Bottom");
        mGoCenter = UnityHelper.GetObject(transform, "Center");
        // The y value is RealHeight/2 - (RealHeight - 390)/2 - 30; for a RealHeight of 1136 that
        // is 568 - 373 - 30 = 165.
        mGoCenter.transform.localPosition = new Vector3(0, Config.RealHeight / 2 - (Config.RealHeight - 390) / 2 - 30);
        mGoGrid = UnityHelper.GetObject(transform, "Center/Grid");
        // Six card prefabs are added under the grid and collected back with
        // GetComponentsInChildren, so mItems follows child order and pairs index by index with
        // mPosX and mPosY.
        for (int i = 0; i < 6; i++) {
            GameObject go = AssetManager.LoadAtModule("WarFamilyBattleSelectItemRender", "WarFamily");
            NGUITools.AddChild(mGoGrid, go);
        }
        mItems = UnityHelper.GetObject(transform, "Center/Grid").GetComponentsInChildren<UIWarFamilyBattleSelectItemRenderer>();
        for (int i = 0; i < mItems.Length; i++) {
            mItems[i].gameObject.transform.localPosition = new Vector3(mPosX[i], mPosY[i] + 14);
            mItems[i].eventHandler = Handler;
        }
        mLblTimes = UnityHelper.GetLabel(transform, "Bottom/Control/Label");
        mLblBattleTimes = UnityHelper.GetLabel(transform, "Bottom/Times");
        mBtnBuyBattleTimes = UnityHelper.GetButton(mLblBattleTimes, "Add");
        mBtnOneKeyBattle = UnityHelper.GetButton(mGoCenter, "OneKeyBattle");
        mLblRank = UnityHelper.GetLabel(mGoBottom, "Description/Rank");
        mLblScore = UnityHelper.GetLabel(mGoBottom, "Description/Score");
        mListContent = UnityHelper.Get<UIListContent>(mGoBottom, "Rank/ScrollView/ListContent");
        mListContent.ItemRenderer = AssetManager.LoadAtModule("WarFamilyBattleSelectRankItemRender", "WarFamily");
        EventDelegate.Add(mBtnBuyBattleTimes.onClick, OnClickBuyTimes);
        EventDelegate.Add(mBtnOneKeyBattle.onClick, OnClickOneKeyBattle);
        UIButton btnRefresh = UnityHelper.GetButton(transform, "Bottom/Control/Refresh");
        EventDelegate.Add(btnRefresh.onClick, OnClickRefresh);
        UIButton btnClose = UnityHelper.GetButton(transform, "Top/Close");
        EventDelegate.Add(btnClose.onClick, OnClickClose);
        UIButton btnRankReward = UnityHelper.GetButton(transform, "Top/RankReward");
        EventDelegate.Add(btnRankReward.onClick, OnClickRankReward);
        // Above this aspect ratio the center panel shrinks linearly with the aspect: an Aspect of
        // 0.75 gives a scale of 0.65 on every axis.
        if (Config.Aspect > 0.5637363) {
            mGoCenter.transform.localScale = new Vector3(1.4f - Config.Aspect, 1.4f - Config.Aspect, 1.4f - Config.Aspect);
        }
        InitReward();
    }
    /// <summary>
    /// Builds the single reward goods item at (218, 140) in the bottom panel, with its name label
    /// hidden and the item inactive. A click shows the item details, and CommitData fills in its
    /// data.
    /// </summary>
    void InitReward() {
        GameObject goPrefabModule = AssetManager.LoadAtModule("GoodsItemRenderer", "Controls");
        GameObject goCopy = Instantiate(goPrefabModule) as GameObject;
        goCopy.transform.parent = mGoBottom.transform;
        goCopy.transform.localScale = Vector3.one;
        goCopy.transform.localPosition = new Vector3(218, 140);
        mItem = goCopy.GetComponent<UIGoodsItemRenderer>();
        mItem.eventHandler = delegate (string name, object data) {
            if (name == UIGoodsItemRenderer.ITEM_CLICK) {
                UIGoodsItemRenderer.ShowItem(data);
            }
        };
        UILabel lbl = UnityHelper.GetLabel(mItem.gameObject, "Name");
        lbl.gameObject.SetActive(false);
        mItem.gameObject.SetActive(false);
    }
    void OnDestroy() {
        if (mWarFamilyModel != null) {
            mWarFamilyModel.RemoveObserver("RefreshWarFamilyBattleInfo", OnRefreshWarFamilyBattleInfoSucceed);
            mWarFamilyModel.RemoveObserver("GoldWarFamilyBattleNum", OnGoldWarFamilyBattleNumSucceed);
            mWarFamilyModel.RemoveObserver("BattleWarFamilyArmy", OnBattleWarFamilyArmySucceed);
            mWarFamilyModel.RemoveObserver("BattleWarFamilyAuto", OnBattleWarFamilyAutoSucceed);
        }
    }
    /// <summary>
    /// Needs mData with heroInfo, selfInfo and failHeroId set, and no more heroInfo entries than
    /// mItems, because cards are indexed by the same i.
    /// </summary>
    void CommitData() {
        if (mIsInit) {
            LoginModel loginModel = ModelManager.GetModel<LoginModel>();
            for (int i = 0; i < mData.heroInfo.Count; i++) {
                // An opponent is marked isWin when its id is in failHeroId; with an empty list
                // every opponent is marked false.
                if (mData.selfInfo.failHeroId.Count == 0) {
                    mData.heroInfo[i].isWin = false;
                }
                else {
                    mData.heroInfo[i].isWin = mData.selfInfo.failHeroId.Contains(mData.heroInfo[i].id);
                }
                // Hero serverid is an int and the channel's is a string, so the int is converted
                // before comparing; the last matching channel wins.
                for (int j = 0; j < loginModel.ChannelCollection.Count; j++) {
                    ChannelValue channelValue = loginModel.ChannelCollection[j] as ChannelValue;
                    if (channelValue.serverid == mData.heroInfo[i].serverid.ToString()) {
                        mData.heroInfo[i].serverName = channelValue.name;
                    }
                }
                mItems[i].Data = mData.heroInfo[i];
            }
            // A positive refreshNum shows the count; otherwise a cost line with a sprite token is
            // shown. Refresh on the label's UIAddSpriteAtLabel runs after either text is set.
            if (mData.selfInfo.refreshNum > 0) {
                mLblTimes.text = string.Format("次數：{0}", mData.selfInfo.refreshNum);
            }
            else {
                mLblTimes.text = "重新整理次數：{daoju_07} 200";
            }
            mLblTimes.GetComponent<UIAddSpriteAtLabel>().Refresh();
            mLblBattleTimes.text = string.Format("剩餘挑戰次數：{0}", mData.selfInfo.battleNum);
            XmlAllTeamFight xmlAllTeamFight = XmlModel.Get<XmlAllTeamFight>(mWarFamilyModel.WarJodo);
            // Only the first '|' group of the dojo's gift is shown: "1,1001,5|..." gives bid 1, id
            // 1001, num 5.
            string[] giftArr = xmlAllTeamFight.gift.Split('|');
            string[] prize = giftArr[0].Split(',');
            ResourceValue tmpValue = new ResourceValue();
            tmpValue.bid = int.Parse(prize[0]);
            tmpValue.id = int.Parse(prize[1]);
            tmpValue.num = int.Parse(prize[2]);
            mItem.Data = tmpValue.ToValueByBID();
            if (mListCollection == null) {
                mListCollection = new ListCollection();
            }
            // The ranking collection is reused and cleared, so each commit lists only the current
            // selfInfo.info.
            mListCollection.Clear();
            if (mData.selfInfo.info != null && mData.selfInfo.info.Count > 0) {
                for (int i = 0; i < mData.selfInfo.info.Count; i++) {
                    mData.selfInfo.info[i].index = (i + 1);
                    for (int j = 0; j < loginModel.ChannelCollection.Count; j++) {
                        ChannelValue channelValue = loginModel.ChannelCollection[j] as ChannelValue;
                        if (channelValue.serverid == mData.selfInfo.info[i].serverid) {
                            mData.selfInfo.info[i].serverName = channelValue.name;
                        }
                    }
                    // When a row's family name equals the user's, its 1-based rank is copied into
                    // selfInfo.familyVO.index; that assignment needs familyVO to be non-null
                    // whenever a row matches.
                    if (mData.selfInfo.info[i].familyName == GlobalModel.GetUser().family_name) {
                        mData.selfInfo.familyVO.index = mData.selfInfo.info[i].index;
                    }
                    mListCollection.Add(mData.selfInfo.info[i]);
                }
            }
            mListContent.DataProvider = mListCollection;
            // The rank label shows the yellow index when familyVO exists with a nonzero index and
            // the red fallback text otherwise; the score falls back to "0" without familyVO.
            mLblRank.text = mData.selfInfo.familyVO != null && mData.selfInfo.familyVO.index != 0 ? ColorConfig.YellowString + mData.selfInfo.familyVO.index.ToString() : ColorConfig.RedString + "未上榜";
            mLblScore.text = mData.selfInfo.familyVO != null ? mData.selfInfo.familyVO.score.ToString() : "0";
        }
    }
    void OnRefreshWarFamilyBattleInfoSucceed(object data) {
        LabelAlert.Show("重新整理成功");
        // The refresh response replaces the whole data set and all views are redrawn from it.
        mData = data as WarHeroInfoValue;
        CommitData();
    }
    void OnGoldWarFamilyBattleNumSucceed(object Data) {
        LabelAlert.Show("購買挑戰次數成功");
        // The success event carries no data, so both counters are raised locally. Raising
        // battleNumGold moves the next purchase to the next price tier in OnClickBuyTimes.
        mData.selfInfo.battleNumGold++;
        mData.selfInfo.battleNum++;
        mLblBattleTimes.text = string.Format("剩餘挑戰次數：{0}", mData.selfInfo.battleNum);
    }
    void OnBattleWarFamilyArmySucceed(object data) {
        // Closes the detail popup, plays the report for the battle key, then after 0.2 seconds
        // requests fresh battle info and win awards for the current dojo.
        WarFamilyBattleSelectDetailPopup.Hide();
        WarBattleValue value = data as WarBattleValue;
        ModelManager.GetModel<ReportModel>().DoReport(value.info.battle_key);
        UIDelayCall.Begin(gameObject, 0.2f, delegate () {
            mWarFamilyModel.DoOpenWarFamilyBattleInfo(mWarFamilyModel.WarJodo);
            mWarFamilyModel.DoOpenWarFamilyWinAward();
        });
    }
    void OnBattleWarFamilyAutoSucceed(object data) {
        LabelAlert.Show("挑戰完成");
        // The one-key result also carries no data; battle info and win awards are requested again
        // to bring the state up to date.
        mWarFamilyModel.DoOpenWarFamilyBattleInfo(mWarFamilyModel.WarJodo);
        mWarFamilyModel.DoOpenWarFamilyWinAward();
    }
    void OnClickRefresh() {
        mWarFamilyModel.DoRefreshWarFamilyBattleInfo(mWarFamilyModel.WarJodo);
    }
    void OnClickClose() {
        gameObject.SetActive(false);
    }
    /// <summary>
    /// Purchases are capped by the VIP row's all_time. The price is the second field of the
    /// all_cost tier at index battleNumGold: with "0,20|0,40|0,80" and one purchase made, the price
    /// is 40. Alert button id 1 confirms.
    /// </summary>
    void OnClickBuyTimes() {
        XmlVip xml = XmlModel.Get<XmlVip>(GlobalModel.GetUser().vip_lv);
        if (mData.selfInfo.battleNumGold < xml.all_time) {
            string[] goldPrice = xml.all_cost.Split('|');
            int price = int.Parse(goldPrice[mData.selfInfo.battleNumGold].Split(',')[1]);
            string message = "是否消耗 " + price + "元寶 購買一次挑戰次數";
            Alert.Show(message, "提示", 3, null, delegate (uint id) {
                if (id == 1) {
                    mWarFamilyModel.DoGoldWarFamilyBattleNum();
                }
            });
        }
        else {
            LabelAlert.Show("購買次數不足，提高Vip等級可增加購買次數");
        }
    }
    void OnClickRankReward() {
        WarFamilyBattleRankRewardPopup.Show(mWarFamilyModel.WarJodo);
    }
    void OnClickOneKeyBattle() {
        // One-key battle requires VIP 15; below that, confirming the alert opens RechargePopup
        // instead.
        if (GlobalModel.GetUser().vip_lv < 15) {
            string message = "一鍵挑戰需要達到Vip15或以上，是否前往提升Vip等級";
            Alert.Show(message, "提示", 3, null, delegate (uint id) {
                if (id == 1) {
                    RechargePopup.Show(1, null);
                }
            });
        }
        else {
            mWarFamilyModel.DoBattleWarFamilyAuto(mWarFamilyModel.WarJodo);
        }
    }
    /// <summary>
    /// Cards and the detail popup both report here. "OnClickBody" opens the popup with this same
    /// handler, so the popup's "OnClickBattle" comes back and starts a single battle.
    /// </summary>
    void Handler(string name, object data) {
        if (name == "OnClickBody") {
            HeroInfoValue value = data as HeroInfoValue;
            WarFamilyBattleSelectDetailPopup.Show(value, Handler);
        }
        else if (name == "OnClickBattle") {
            HeroInfoValue value = data as HeroInfoValue;
            mBattleId = value.id;
            mWarFamilyModel.DoBattleWarFamilyArmy(mWarFamilyModel.WarJodo, value.id);
        }
    }
    public WarHeroInfoValue Data {
        get {
            return mData;
        }
        // The setter commits immediately after Start; before that, the value waits for Start's own
        // commit.
        set {
            mData = value;
            if (mIsInit) {
                CommitData();
            }
        }
    }
}
