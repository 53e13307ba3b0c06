/*
 * Drives the hero-rank screen by linking four child views to the model. Start finds the ready,
 * point-race, store and top-report controllers, gives each the same Handler callback, subscribes
 * to seven model notifications and then asks the model to open the hero rank. Clicks from the
 * children reach Handler by name and become model requests. The model's success notifications come
 * back to the On... methods, which switch the active child view and pass it data. OnDestroy
 * removes the same seven subscriptions that Start adds.
 */
using System.Collections.Generic;
using UnityEngine;
using Arena;
using System;

public class HeroRankController : Controller
{

    private HeroRankModel mHeroRankModel;
    private HeroRankReadyController mHeroRankReadyController;
    private HeroRankPointRaceController mHeroRankPointRaceController;
    private HeroRankStoreController mHeroRankStoreController;
    private HeroRankTopBattleReportController mHeroRankTopBattleReportController;

    /// <summary>
    /// Set by the store click and cleared after the store notification shows the view, so that
    /// notification opens the store only after a click.
    /// </summary>
    private bool mIsOpenStore;

    /// <summary>
    /// Every XmlFightJifen row; its Count is compared with the VIP purchase allowance to choose
    /// between the upgrade hint and the sold-out message.
    /// </summary>
    private List<XmlFightJifen> mJifenXmls; 

    public HeroRankController():base()
    {
    }

    protected override void Start()
    {
        mHeroRankReadyController = UnityHelper.Get<HeroRankReadyController>(gameObject, "ReadyView");
        mHeroRankPointRaceController = UnityHelper.Get<HeroRankPointRaceController>(gameObject, "PointRaceView");
        mHeroRankStoreController = UnityHelper.Get<HeroRankStoreController>(gameObject, "StoreView");
        mHeroRankTopBattleReportController = UnityHelper.Get<HeroRankTopBattleReportController>(gameObject, "TopBattleReportView");
        // All four children report their clicks through this one Handler, which tells them apart
        // by event name.
        mHeroRankReadyController.Handler = Handler;
        mHeroRankPointRaceController.Handler = Handler;
        mHeroRankStoreController.Handler = Handler;
        mHeroRankTopBattleReportController.Handler = Handler;
  

        mHeroRankModel = ModelManager.GetModel<HeroRankModel>();
        mHeroRankModel.AddObserver("Open_Hero_Rank_Succeed", OnOpenHeroRankSucceed);
        mHeroRankModel.AddObserver("Open_Hero_Rank_Battle_Succeed", OnOpenHeroRankBattleSucceed);
        mHeroRankModel.AddObserver("Open_Hero_Rank_Store_Succeed", OnOpenHeroRankStoreSucceed);
        mHeroRankModel.AddObserver("Get_Hero_Rank_Top_Battle_Report_Succeed", OnGetHeroRankTopBattleReportSucceed);//获取最佳战报成功后的回调
        mHeroRankModel.AddObserver("Get_Hero_Rank_Famous_Succeed", GetHeroRankFamousSucceed);
        mHeroRankModel.AddObserver("Buy_Hero_Rank_Store_Succeed", BuyHeroRankStoreSucceed);
        mHeroRankModel.AddObserver("Get_Hero_Rank_Reward_Succeed", BuyHeroRankStoreSucceed);
        // The subscriptions above are in place before this request, so its success notification
        // has a listener.
        mHeroRankModel.DoOpenHeroRank();
        mJifenXmls = XmlModel.GetAll<XmlFightJifen>();
        base.Start();
    }

    void OnDestroy()
    {
        // Start may not have run, leaving the model unset.
        if (mHeroRankModel != null)
        {
            mHeroRankModel.RemoveObserver("Open_Hero_Rank_Succeed", OnOpenHeroRankSucceed);
            mHeroRankModel.RemoveObserver("Open_Hero_Rank_Battle_Succeed", OnOpenHeroRankBattleSucceed);
            mHeroRankModel.RemoveObserver("Open_Hero_Rank_Store_Succeed", OnOpenHeroRankStoreSucceed);
            mHeroRankModel.RemoveObserver("Get_Hero_Rank_Top_Battle_Report_Succeed", OnGetHeroRankTopBattleReportSucceed);//获取最佳战报成功后的回调
            mHeroRankModel.RemoveObserver("Get_Hero_Rank_Famous_Succeed", GetHeroRankFamousSucceed);
            mHeroRankModel.RemoveObserver("Buy_Hero_Rank_Store_Succeed", BuyHeroRankStoreSucceed);
            mHeroRankModel.RemoveObserver("Get_Hero_Rank_Reward_Succeed", BuyHeroRankStoreSucceed);
        }
    }

    /// <summary>
    /// 点击英雄排位界面，返回消息后，显示英雄排位界面
    /// </summary>
    /// <param name="data"></param>
    private void OnOpenHeroRankSucceed(object data)
    {
        OpenArenaValue value = data as OpenArenaValue;
        mHeroRankReadyController.Data = value;
    }

    public void GetHeroRankFamousSucceed(object data = null)
    {
        // The famous-hall result is forwarded to the ready view only while the point-race view is
        // hidden, and it passes null rather than the notification data.
        if (!mHeroRankPointRaceController.gameObject.activeSelf)
        {
            mHeroRankReadyController.GetHeroRankFamousSucceed(null);
        }
    }

    private void BuyHeroRankStoreSucceed(object data)
    {

    }

    private void Handler(string name, object data)
    {
        //购买物品
        if (name == "OnClickExchange")
        {
            mHeroRankModel.DoBuyHeroRankStore(data);
        }
        //挑战
        if (name == "OnClickBattle")
        {
            HeroRankBattleItemValue value = data as HeroRankBattleItemValue;
            // The fight request is always sent; the last argument is true only while fight_num is
            // positive.
            mHeroRankModel.DoFightHeroRank(value.enemy.accountid, value.enemy.serverid, value.battleType, value.enemy.rank, mHeroRankModel.OpenEnterArenaListValue.otherinfo.fight_num > 0);
            // With no challenges left, the buy prompt is chosen from buy_fight_num and the VIP
            // allowance. Example: three purchases made and an allowance of 3 with 10 table rows
            // gives the upgrade hint; an allowance of 10 gives the sold-out message.
            if (mHeroRankModel.OpenEnterArenaListValue.otherinfo.fight_num == 0)
            {
                XmlVip xmlvip = XmlModel.Get<XmlVip>(GlobalModel.GetUser().vip_lv);
                if (mHeroRankModel.BattleType == 1)
                {
                    if (mHeroRankModel.OpenEnterArenaListValue.otherinfo.buy_fight_num >= xmlvip.jifen_times)
                    {
                        if (xmlvip.jifen_times < mJifenXmls.Count)
                        {
                            Alert.Show("請提高vip等級,可購買更多次數");
                        }
                        else
                        {
                            LabelAlert.Show("今天購買挑戰次數已用完");
                        }
                    }
                    else
                    {
                        // The price comes from the row after the purchases already made: after 2
                        // purchases, row 3's fight_buy is shown.
                        XmlFightJifen xmlJifen = XmlModel.Get<XmlFightJifen>(mHeroRankModel.OpenEnterArenaListValue.otherinfo.buy_fight_num + 1);
                        Alert.Show("購買挑戰次數需要花費" + xmlJifen.fight_buy + "元寶，是否購買?", "提示", 3, null, detail =>
                        {
                            // Only a dialog result of 1 sends the purchase request; any other
                            // result does nothing.
                            if (detail == 1)
                            {
                                mHeroRankModel.DoAddHeroRankTime(2, 1);
                            }
                        });
                    }
                }
                else if (mHeroRankModel.BattleType == 2)
                {
                    // Same rule as battle type 1, but limited by paiwei_times instead of
                    // jifen_times.
                    if (mHeroRankModel.OpenEnterArenaListValue.otherinfo.buy_fight_num >= xmlvip.paiwei_times)
                    {
                        if (xmlvip.paiwei_times < mJifenXmls.Count)
                        {
                            Alert.Show("請提高vip等級,可購買更多次數");
                        }
                        else
                        {
                            LabelAlert.Show("今天購買挑戰次數已用完");
                        }
                    }
                    else
                    {
                        XmlFightJifen xmlJifen = XmlModel.Get<XmlFightJifen>(mHeroRankModel.OpenEnterArenaListValue.otherinfo.buy_fight_num + 1);
                        Alert.Show("購買挑戰次數需要花費" + xmlJifen.fight_buy + "元寶，是否購買?", "提示", 3, null, detail =>
                        {
                            if (detail == 1)
                            {
                                mHeroRankModel.DoAddHeroRankTime(2, 1);
                            }
                        });
                    }
                }
            }
        }
        //领取奖励
        if (name == "OnClickGet")
        {
            HeroRankWinItemValue value = data as HeroRankWinItemValue;
            mHeroRankModel.DoGetHeroRankReward(mHeroRankModel.BattleType, value.info.id);
        }
        //进入商店
        if (name == "OnClickStore")
        {
            mIsOpenStore = true;
            // Store data is cached on the model. The first open requests it, and the view appears
            // in OnOpenHeroRankStoreSucceed; later opens show the cached data at once.
            if (mHeroRankModel.ShopArenaListValue == null)
            {
                mHeroRankModel.DoOpenHeroRankStore();
            }
            else
            {
                mHeroRankStoreController.gameObject.SetActive(true);
                mHeroRankStoreController.CommitData();
            }
        }
        //顶级排位
        if (name == "OnClickTopHero")
        {
            mHeroRankModel.DoGetHeroRankTopBattleRecord();
        }
        //查看战报
        if (name == "OnClickCheckReport")
        {
            ArenaTopReportItemValue value = data as ArenaTopReportItemValue;
            mHeroRankModel.DoCheckTopBattleRecord(value.battleKey);
        }
    }

    /// <summary>
    /// 确定挑战英雄排位对手后，系统返回的数据
    /// 显示对手列表界面
    /// </summary> 
    /// <param name="data"></param>
    private void OnOpenHeroRankBattleSucceed(object data)
    {
        // Battle types 1 and 2 switch the views the same way. Any other type leaves the views
        // unchanged but still requests rewards below.
        if (mHeroRankModel.BattleType == 1)
        {
            mHeroRankReadyController.gameObject.SetActive(false);
            mHeroRankPointRaceController.gameObject.SetActive(true);
            mHeroRankPointRaceController.Data = data as OpenEnterArenaListValue;
        }
        else if(mHeroRankModel.BattleType == 2)
        {
            mHeroRankReadyController.gameObject.SetActive(false);
            mHeroRankPointRaceController.gameObject.SetActive(true);
            mHeroRankPointRaceController.Data = data as OpenEnterArenaListValue;
        }
       
        // Every battle-list notification is followed by a reward request for the current battle
        // type.
        mHeroRankModel.DoOpenHeroRankReward(mHeroRankModel.BattleType);
    }

    /// <summary>
    /// 点击了兑换按钮 系统返回的数据
    /// 打开兑换界面
    /// </summary>
    /// <param name="data"></param>
    private void OnOpenHeroRankStoreSucceed(object data)
    {
        if (!mHeroRankStoreController.gameObject.activeSelf && mIsOpenStore) 
        {
            mHeroRankStoreController.gameObject.SetActive(true);
            mHeroRankStoreController.CommitData();
            mIsOpenStore = false;
        }
    }

    /// <summary>
    /// 显示最佳战报成功
    /// </summary>
    /// <param name="data"></param>
    private void OnGetHeroRankTopBattleReportSucceed(object data)
    {
        // The report view is filled only when it is hidden; data arriving while it is visible is
        // ignored.
        if (!mHeroRankTopBattleReportController.gameObject.activeSelf)
        {
            mHeroRankTopBattleReportController.gameObject.SetActive(true);
            mHeroRankTopBattleReportController.Data = data;
        }
    }
}
