/*
 * Keeps the city screen's red dots, visibility and popups in step with the server. The constructor
 * registers socket reply handlers and GlobalModel observers. CheckRedDot pushes one request per
 * feature and schedules timed checks, and each reply handler turns the server result into
 * UpdateFlag, UpdateVisible or a named observer notification. Red-dot state lives in mFlagMap
 * through SetFlag and GetFlag, and UpdateFlag only notifies when the requested value differs from
 * that map. The shop, mystery shop and monster handlers queue their own next request after a
 * server-supplied delay, so those refreshes keep cycling, and Destroy removes every registration
 * the constructor made.
 */
using System;
using UnityEngine;
using System.Linq;
using Wp;
using System.Collections.Generic;


/// <summary>
/// Every result reaches the view through Model's NotifyAnObserver under string keys such as
/// UpdateFlag, UpdateVisible, ShowMonster and HuntMonster, which city listeners must match exactly.
/// </summary>
public class CityModel : Model
{
    /// <summary>
    /// socket管理
    /// </summary>
    private SocketManager mSocketManager;
    /// <summary>
    /// 游戏共用模块
    /// </summary>
    private GlobalModel mGlobalModel;
    /// <summary>
    /// 更新状态列表
    /// </summary>
    private Dictionary<String, Boolean> mFlagMap;
    /// <summary>
    /// 更新状态列表
    /// </summary>
    private Dictionary<String, Boolean> mNewMap;
    /// <summary>
    /// 线上奖励CD
    /// </summary>
    private int mOnlineRewardCD;
    /// <summary>
    /// 七日奖励存储
    /// </summary>
    private List<ServiceGiftVO> mLstService;
    /// <summary>
    /// 已领奖项的个数
    /// </summary>
    private int mServiceFlagNum;
    /// <summary>
    /// 公会邀请
    /// </summary>
    private ListCollection mInvites;
    /// <summary>
    /// 旧的VIP等级
    /// </summary>
    private int mOldVipLevel;
    /// <summary>
    /// 是否是自动弹出升级界面
    /// </summary>
    private bool mIsShowLevelUp;
    /// <summary>
    /// 是否有七日活动
    /// </summary>
    private bool mIsHasSevenDay = true;
    /// <summary>
    /// 是否有节日活动
    /// </summary>
    private bool mIsHasFestivalDay = true;

    // ------------------------------------------
    // 构造函数
    // ------------------------------------------
    public CityModel()
    {
        // GlobalModel is fetched first because the observers below and the VIP level snapshot both
        // read it.
        mGlobalModel = ModelManager.GetModel<GlobalModel>();
        // Level-up, VIP level-up and team-invite events raised on GlobalModel drive OnLevelup,
        // OnVipLevelup and OnInviteTeam; Destroy removes these same three.
        mGlobalModel.AddObserver("UserLevelup", OnLevelup);
        mGlobalModel.AddObserver("VipLevelup", OnVipLevelup);
        mGlobalModel.AddObserver("InviteTeam", OnInviteTeam);

        // Each RegisterCallback pairs a socket type and signal with a handler taking (response,
        // request); CheckRedDot and the Do* methods push requests on these same pairs, so the list
        // here and the pushes there must stay aligned.
        mSocketManager = SocketManager.GetInstance();
        // 商店刷新
        mSocketManager.RegisterCallback((int)SocketType.SHOP, (int)ShopSignal.InitShopRequest, ShopCallback);
        // 神秘商店刷新
        mSocketManager.RegisterCallback((int)SocketType.SHOP, (int)ShopSignal.MysteryShopInfoRequest, SecretStoreCallback);
        // 线上奖励
        mSocketManager.RegisterCallback(23, (int)OnlineSignal.UestionInitRequest, OnlineRewardCallback);
        // 签到
        mSocketManager.RegisterCallback((int)SocketType.ACTIVITY, (int)ActivitySignal.SignInRequest, SignCallback);
        // 七日奖励
        mSocketManager.RegisterCallback((int)SocketType.ACTIVITY, (int)ActivitySignal.SevenDayExRequest, ServiceGiftCallback);
        // 成长基金
        mSocketManager.RegisterCallback((int)SocketType.ACTIVITY, (int)ActivitySignal.LevelAwardsRequest, LevelGiftCallback);
        // vip礼包
        mSocketManager.RegisterCallback(25, 2, VipGiftCallback);
        // 七天登录
        mSocketManager.RegisterCallback((int)SocketType.WORK, (int)WorkSignal.SevenDayInfoRequest, GetSevenDayInfoCallback);
        // 豪服限购
        mSocketManager.RegisterCallback((int)SocketType.ACTIVITY, (int)ActivitySignal.VipShoppingInfoRequest, LuxuryInfoCallback);
        // 夺宝
        mSocketManager.RegisterCallback((int)SocketType.ACTIVITY, (int)ActivitySignal.GetEvocationMonster, MonsterCallback);
        // 击杀怪物
        mSocketManager.RegisterCallback((int)SocketType.ACTIVITY, (int)ActivitySignal.KillEvocationMonster, MonsterHuntCallback);
        // 豪侠活动
        mSocketManager.RegisterCallback(23, (int)OnlineSignal.GetHeroShowActivityCount, HeroShowAcitvityCallback);
        // 城内BOSS信息
        mSocketManager.RegisterCallback((int)SocketType.ACTIVITY, (int)ActivitySignal.GetCityBossInfo, MonsterBossCallback);
        // 查询邀请次数
        mSocketManager.RegisterCallback((int)SocketType.US, (int)UserSignal.InviteNum, GetInviteTimesCallback);
        // 节日活动信息
        mSocketManager.RegisterCallback((int)SocketType.ACTIVITY, (int)ActivitySignal.GetEvocationMonster, GetFestivalInfoCallback);
        // Both maps start empty, so GetFlag and GetNewFlag report false for any name until SetFlag
        // or SetNewFlag stores it.
        mFlagMap = new Dictionary<string, bool>();
        mNewMap = new Dictionary<string, bool>();
        // 记录旧VIP等级
        if (Config.Target == PlatformTarget.TiviCloud)
        {
            // The starting VIP level is kept so OnVipLevelup can report the level held before each
            // change on this platform.
            mOldVipLevel = GlobalModel.GetUser().vip_lv;
        }
        // Runs the activity-date report once per construction; it only builds text and logs it.
        ac_temp();
    }

    // 活動時間計算之 Debug
    private void ac_temp()
    {
        // OB 滾版度
        DateTime TDTime = new DateTime(2016, 7, 16);
        // The two fixed dates bound the window being reported on; each day offset below is
        // measured from a build date to each bound.
        DateTime TDTime2 = new DateTime(2016, 7, 22);
        // Each entry is a label, a colon, then year.month.day separated by dots; the parser below
        // relies on exactly that shape.
        string[] dstr = { // 版號更新日期
                        "混服1-5:2016.4.28"
                      , "混服6-10:2016.5.10"
                      , "混服11:2016.5.24"
                      , "混服12:2016.5.31"
                      , "混服13:2016.6.7"
                      , "混服14:2016.6.13"
                      , "混服15:2016.6.25"
                      , "混服16:2016.7.5"
                      , "應用寶5-9:2016.5.7"
                      , "應用寶10:2016.5.31"
                      , "應用寶11:2016.6.10"
                      , "應用寶12:2016.6.25"
                      , "應用寶13:2016.7.7"
                      };
        Dictionary<string, int[]> dTime = new Dictionary<string, int[]>();
        for (int i = 0; i < dstr.Length; i++)
        {
            // U[0] becomes the dictionary key and U[1] the date text; labels must be distinct or
            // Dictionary.Add throws.
            string[] U = dstr[i].Split(':');
            string[] ds = U[1].Split('.');
            int[] dint = new int[ds.Length];
            // Only the first three parts are read, so a date with fewer than three dot-separated
            // parts throws here.
            dint[0] = int.Parse(ds[0]);
            dint[1] = int.Parse(ds[1]);
            dint[2] = int.Parse(ds[2]);
            dTime.Add(U[0], dint);
        }
        string D = string.Empty;
        // Every game-circle setting row is checked against every build date, so the report has one
        // block per date with one line per matching row.
        List<XmlGameCircleSetting> l = XmlModel.GetAll<XmlGameCircleSetting>();
        foreach (var item in dTime)
        {
            int[] dint = item.Value;
            DateTime ud = new DateTime(dint[0], dint[1], dint[2]);
            TimeSpan ts0 = TDTime - ud;
            TimeSpan ts1 = TDTime2 - ud;
            // dnow and dday are whole days from the build date to the window start and window end;
            // a build 10 days before the start of a 6-day window gives dnow 10 and dday 16.
            int dnow = (int)ts0.TotalDays;
            int dday = (int)ts1.TotalDays;
            D += ((item.Key + ":" + dnow.ToString()) + "-" + dday.ToString() + "\n");
            for (var io = 0; io < l.Count; io++)
            {
                // Rows with no activity length add nothing; ac_lastday is used as the start offset
                // and ied = ac_lastday + ac_day as the end offset, both counted in days from the
                // build date.
                if (l[io].ac_day > 0)
                {
                    int ied = l[io].ac_lastday + l[io].ac_day; // 結束時間
                    // Activity already started by the window start: past ied nothing is written,
                    // at dnow == ied neither branch writes, otherwise it either runs past the
                    // window end or ends inside it.
                    if (dnow > l[io].ac_lastday)
                    {
                        if (dnow > ied) // 整包不會發
                        {

                        }
                        else if (dnow < ied)
                        {
                            // Example: dnow 80, dday 86, ac_lastday 70, ac_day 20 gives ied 90 >
                            // 86, so the activity is reported as running through the whole window.
                            if (ied > dday)
                            {
                                D += "[" + l[io].name + "]活動在設定日期範圍內的 " + TDTime.ToString("yyyy.MM.dd") + " ~ " + TDTime2.ToString("yyyy.MM.dd") + " 中持續進行\n";
                            }
                            else
                            {
                                // Ends inside the window: the end day is the window's last day
                                // number minus (dday - ied), so ied 84 with dday 86 prints two
                                // days before the window end.
                                D += "[" + l[io].name + "]活動在設定日期範圍內進行至 " + TDTime2.Year + "." + TDTime2.Month + "." + (TDTime2.Day - (dday - ied)) + " 結束\n";
                            }
                        }
                    }
                    else if (l[io].ac_lastday < dday)
                    {
                        // Activity starts inside the window (dnow <= ac_lastday < dday). Example:
                        // dnow 80, dday 86, ac_lastday 82, ac_day 3 gives ied 85 < 86, so both
                        // start and end are printed.
                        if (ied < dday)
                        {
                            DateTime _std = TDTime2;
                            // AddDays by ac_lastday - dday (82 - 86 = -4 in the example) steps
                            // back from the window end; only its year and month are printed, the
                            // day comes from the subtraction beside it.
                            _std = _std.AddDays((double)(l[io].ac_lastday - dday));
                            DateTime _std2 = TDTime2;
                            // Same shift for the end: ied - dday = -1 places the end one day
                            // before the window end.
                            _std2 = _std2.AddDays((double)(ied - dday));
                            D += "[" + l[io].name + "]活動在設定日期範圍內的 " + _std.ToString("yyyy.MM.") + (TDTime2.Day - (dday - l[io].ac_lastday)) + " ~ " + _std2.ToString("yyyy.MM.") + (TDTime2.Day - (dday - ied)) + " 中進行\n";
                        }
                        else
                        {
                            DateTime _std = TDTime2;
                            _std = _std.AddDays((double)(l[io].ac_lastday - dday));
                            // Starts inside the window but ends after it, so only the start day is
                            // reported.
                            D += "[" + l[io].name + "]活動在設定日期範圍內的 " + _std.ToString("yyyy.MM.") + (TDTime2.Day - (dday - l[io].ac_lastday)) + " 開始\n";
                        }
                    }
                }
                else
                {
                }

            }
        }
        // The whole report is logged once; nothing else reads D.
        Logger.Log(D);
    }

    /// <summary>
    /// 豪侠活动
    /// </summary>
    /// <param name="response"></param>
    /// <param name="request"></param>
    private void HeroShowAcitvityCallback(ASObject response, ASObject request)
    {
        // The work below runs only when ActionResult.Check passes; otherwise HeroShowActivity
        // listeners get nothing.
        var actionResult = ObjectHelper.Get<ActionResult>(response["actionResult"]);

        if (ActionResult.Check(actionResult, false))
        {
            var value = new HeroShowActivityRewardVO();
            // The whole response is mapped into HeroShowOnlineVO and forwarded unchanged alongside
            // the reward list.
            var huodongValue = ObjectHelper.Get<HeroShowOnlineVO>(response);
            // 获取配置表
            var huodongList = XmlModel.GetAll<XmlHuodongHeroShow>();
            // 获取服务器礼包集合
            var serves = mGlobalModel.ActivityCollect;
            var lstResource = new List<ResourceValue>();

            for (int i = 0; i < huodongList.Count; i++)
            {
                for (int j = 0; j < serves.Count; j++)
                {
                    // A config row adds rewards only when its realid and huodongid match one
                    // server activity's id and seri and it has a gift; a row matching several
                    // server entries adds its rewards once per match.
                    if (huodongList[i].realid == serves[j].id && huodongList[i].huodongid == serves[j].seri && huodongList[i].gift != String.Empty)
                    {
                        // gift holds '|'-separated entries of bid:id:num; "1:2:3|4:5:6" yields two
                        // ResourceValues, (bid 1, id 2, num 3) and (bid 4, id 5, num 6). A part
                        // without three integers throws.
                        var str = huodongList[i].gift.Split('|');

                        for (int l = 0; l < str.Length; l++)
                        {
                            var stra = str[l].Split(':');
                            var reward = new ResourceValue();

                            reward.bid = int.Parse(stra[0]);
                            reward.id = int.Parse(stra[1]);
                            reward.num = int.Parse(stra[2]);

                            lstResource.Add(reward);
                        }
                    }
                }
            }

            value.heroShowOnlineVO = huodongValue;
            value.listRes = lstResource;

            NotifyAnObserver("HeroShowActivity", value);
        }
    }

    /// <summary>
    /// 豪服限购
    /// </summary>
    /// <param name="response"></param>
    /// <param name="request"></param>
    private void LuxuryInfoCallback(ASObject response, ASObject request)
    {
        var actionResult = ObjectHelper.Get<ActionResult>(response["actionResult"]);

        // Only result 1 is handled; any other result leaves the seven-day state untouched.
        if (actionResult.result == 1)
        {
            // Replies to requests without a type key are ignored; ServiceGiftCallback sends this
            // request built by ServerGiftObj, which carries type.
            if (!request.ContainsKey("type"))
            {
                return;
            }
            // The reply uses the same dayAwardList shape as the seven-day reply and is merged into
            // the same state.
            var serviceGift = ObjectHelper.Get<List<ServiceGiftVO>>(response["dayAwardList"]);

            GlobalModel.GetUser().service_gift = 1;   // 设置七日奖励开启
            UpdateVisible("ServiceGift", true);

            for (int i = 0; i < serviceGift.Count; i++)
            {
                // Entries are appended to the list ServiceGiftCallback built, and mServiceFlagNum
                // keeps counting from that handler's total, so both replies are judged together.
                mLstService.Add(serviceGift[i]);
            }

            for (int i = 0; i < serviceGift.Count; i++)
            {
                // Flag 2 means claimable: the red dot is set and the rest of the list is not
                // counted.
                if (serviceGift[i].flag == 2)
                {
                    UpdateFlag("ServiceGift", true, 0);   // 设置functions的可领取状态
                    return;
                }
                else if (serviceGift[i].flag == 1)
                {
                    mServiceFlagNum++;
                }
            }

            // When every stored entry across both replies has flag 1 the feature is switched off
            // and hidden; 7 + 7 entries all flagged 1 give 14 == 14. Otherwise the red dot is
            // cleared and the entry stays visible.
            if (mServiceFlagNum == mLstService.Count)
            {
                GlobalModel.GetUser().service_gift = 0;   // 设置七日奖励关闭
                UpdateVisible("ServiceGift", false);
            }
            else
            {
                UpdateFlag("ServiceGift", false, 0);
            }
        }
    }

    /// <summary>
    /// 夺宝
    /// </summary>
    /// <param name="response"></param>
    private void MonsterCallback(ASObject response, ASObject request)
    {
        var actionResult = ObjectHelper.Get<ActionResult>(response["actionResult"]);

        if (actionResult.result == 1)
        {
            // monster and cdtime arrive as parallel int lists; the monster list goes to
            // ShowMonster listeners as received.
            var monsterList = ObjectHelper.Get<List<int>>(response["monster"]);
            var cdList = ObjectHelper.Get<List<int>>(response["cdtime"]);
            var time = Int32.MaxValue;

            // The smallest positive cooldown wins: cdtime [0, 30, 12] gives 12. Zero or negative
            // entries are skipped, and with none positive time stays Int32.MaxValue and is still
            // queued.
            for (int i = 0; i < cdList.Count; i++)
            {
                if (cdList[i] > 0)
                {
                    time = Math.Min(cdList[i], time);
                }
            }

            if (time > 0)
            {
                // The pending call is removed before adding so only one DoGetMonster stays queued;
                // its reply comes back here and queues the next one.
                UpdateManager.GetInstance().RemoveDelayCall(DoGetMonster);
                UpdateManager.GetInstance().DelayCall(DoGetMonster, time);
            }

            NotifyAnObserver("ShowMonster", monsterList);
        }
    }

    /// <summary>
    /// 击杀怪物
    /// </summary>
    /// <param name="response"></param>
    private void MonsterHuntCallback(ASObject response, ASObject request)
    {
        // A result object is published even on failure, with place copied from the request so the
        // view knows which side the reply concerns, and result 0 until success.
        var results = new ASObject();

        results["place"] = request["place"];
        results["result"] = 0;

        if (ActionResult.Check(response["actionResult"], ActionResult.Type.LABEL))
        {
            var rewardList = ObjectHelper.Get<List<UserChangeValue>>(response["reward"]);

            for (int i = 0; i < rewardList.Count; i++)
            {
                // Each reward is stored under its own type key, as the int the city reads ("gold",
                // "silver"). A repeated type overwrites the earlier value.
                results[rewardList[i].type] = int.Parse(rewardList[i].value);
            }

            // result becomes 1 only after every reward entry has been parsed; a non-integer value
            // throws before this.
            results["result"] = 1;
        }

        NotifyAnObserver("HuntMonster", results);
    }

    /// <summary>
    /// 城内BOSS信息
    /// </summary>
    /// <param name="response"></param>
    private void MonsterBossCallback(ASObject response, ASObject request)
    {
        var actionResult = ObjectHelper.Get<ActionResult>(response["actionResult"]);

        if (actionResult.result == 1)
        {
            // Failed replies send nothing to InitMonsterBoss listeners.
            var bossInfo = ObjectHelper.Get<CityBossInfoValue>(response["info"]);

            NotifyAnObserver("InitMonsterBoss", bossInfo);
        }
    }

    /// <summary>
    /// 七天登录
    /// </summary>
    /// <param name="response"></param>
    private void GetSevenDayInfoCallback(ASObject response, ASObject request)
    {
        var actionResult = ObjectHelper.Get<ActionResult>(response["actionResult"]);

        // Only result 0 changes anything, hiding SevenDay and, through UpdateVisible, setting
        // IsHasSevenDay false; other results leave both as they were.
        if (actionResult.result == 0)   // 服务器没开启
        {
            // 不显示功能模块
            UpdateVisible("SevenDay", false);
        }
    }

    // ------------------------------------------
    // 服务器商店
    // ------------------------------------------
    private void ShopCallback(ASObject response, ASObject request)
    {
        var actionResult = ObjectHelper.Get<ActionResult>(response["actionResult"]);

        if (actionResult.result == 1)
        {
            var shopList = ObjectHelper.Get<List<ShopValue>>(response["shopList"]);
            // The soonest downtime decides the next refresh: downtimes 300 and 120 queue
            // UpdateShop after 120, while any entry at 0 or below makes the minimum non-positive
            // and lights the Shop red dot instead. An empty list leaves Int32.MaxValue and queues
            // that.
            var time = Int32.MaxValue;

            for (int i = 0; i < shopList.Count; i++)
            {
                time = Math.Min(shopList[i].downtime, time);
            }

            if (time > 0)
            {
                // Removing first keeps a single pending UpdateShop; the refresh loops through
                // UpdateShop, InitShopRequest and this handler.
                UpdateManager.GetInstance().RemoveDelayCall(UpdateShop);
                UpdateManager.GetInstance().DelayCall(UpdateShop, time, null);
            }
            else
            {
                UpdateFlag("Shop", true, 0);
            }
        }
    }

    private void SecretStoreCallback(ASObject response, ASObject request)
    {
        var actionResult = ObjectHelper.Get<ActionResult>(response["actionResult"]);

        if (actionResult.result == 1)
        {
            // fcount and ctime are unboxed straight to int; a count of 0 or less clears the red
            // dot and waits ctime before asking again, a positive count lights it and queues
            // nothing.
            var count = (int)response["fcount"];

            if (count <= 0)
            {
                var time = (int)response["ctime"];

                UpdateFlag("SecretStore", false, 0);
                UpdateManager.GetInstance().RemoveDelayCall(UpdateSecretStore);
                // UpdateSecretStore pushes MysteryShopInfoRequest, whose reply returns here, so
                // the mystery shop check keeps cycling.
                UpdateManager.GetInstance().DelayCall(UpdateSecretStore, time, null);
            }
            else
            {
                UpdateFlag("SecretStore", true, 0);
            }
        }
    }

    // ------------------------------------------
    // 线上奖励
    // ------------------------------------------
    private void OnlineRewardCallback(ASObject response, ASObject request)
    {
        var actionResult = ObjectHelper.Get<ActionResult>(response["actionResult"]);

        if (actionResult.result == 1)
        {
            // awardList holds action and reward_cd; reward_cd is stored before branching so the
            // countdown below starts from it.
            ASObject dquestion = response["awardList"] as ASObject;
            var dAction = (int)dquestion["action"];
            mOnlineRewardCD = (int)dquestion["reward_cd"];


            // action 2 hides the entry with no timer, 1 means claimable now and shows time 0, any
            // other value starts a per-second countdown.
            if (dAction == 2)
            {
                UpdateVisible("OnlineReward", false);
                return;
            }
            else if (dAction == 1)
            {
                // 设置可领取
                UpdateFlag("OnlineReward", true, 0);
                UpdateRewardTime(0);
            }
            else
            {
                // 重置倒计时
                UpdateManager.GetInstance().RemoveTimerHandler(UpdateOnlineReward);
                // Interval 1f with mOnlineRewardCD as third argument; each tick runs
                // UpdateOnlineReward, which lowers mOnlineRewardCD by one.
                UpdateManager.GetInstance().AddTimerHandler(UpdateOnlineReward, 1f, mOnlineRewardCD);
            }
        }
    }

    // ------------------------------------------
    // 签到
    // ------------------------------------------
    private void SignCallback(ASObject response, ASObject request)
    {
        var actionResult = ObjectHelper.Get<ActionResult>(response["actionResult"]);

        if (actionResult.result == 1)
        {
            // An empty list hides Sign; otherwise the first entry with flag 2 sets the red dot and
            // returns, and a list with none clears it.
            var qt = ObjectHelper.Get<List<ServiceGiftVO>>(response["dayAwardList"]);

            if (qt.Count == 0)  // 打包版本七日奖励为空时设置
            {
                UpdateVisible("Sign", false);
                return;
            }

            // 判断是否有可领取状态
            for (int i = 0; i < qt.Count; i++)
            {
                if (qt[i].flag == 2)
                {
                    UpdateFlag("Sign", true, 0);
                    return;
                }
            }

            UpdateFlag("Sign", false, 0);
        }
    }

    // -----------------------------------------
    // 七日奖励
    // -----------------------------------------
    private void ServiceGiftCallback(ASObject response, ASObject request)
    {
        // Requests pushed by CheckRedDot carry type through ServerGiftObj; a reply whose request
        // lacks type is dropped before the result is read.
        if (!request.ContainsKey("type"))
        {
            return;
        }

        var actionResult = ObjectHelper.Get<ActionResult>(response["actionResult"]);

        if (actionResult.result == 1)
        {
            var serviceGift = ObjectHelper.Get<List<ServiceGiftVO>>(response["dayAwardList"]);

            // Each successful reply first marks the feature open and visible; LuxuryInfoCallback
            // may later hide it.
            GlobalModel.GetUser().service_gift = 1;   // 设置七日奖励开启
            UpdateVisible("ServiceGift", true);

            // The list and mServiceFlagNum are both rebuilt on each reply.
            mLstService = new List<ServiceGiftVO>();    // 初始化列表数组
            mServiceFlagNum = 0;

            // 把七日奖励存储起来
            for (int i = 0; i < serviceGift.Count; i++)
            {
                mLstService.Add(serviceGift[i]);
            }

            for (int i = 0; i < serviceGift.Count; i++)
            {
                // Returning on the first claimable entry leaves mServiceFlagNum partial and skips
                // the VipShoppingInfoRequest below, so LuxuryInfoCallback runs only when nothing
                // here is claimable.
                if (serviceGift[i].flag == 2)
                {
                    UpdateFlag("ServiceGift", true, 0);   // 设置functions的可领取状态
                    return;
                }
                else if (serviceGift[i].flag == 1)
                {
                    mServiceFlagNum++;
                }
            }

            UpdateFlag("ServiceGift", false, 0);

            // The reply goes to LuxuryInfoCallback, which adds its entries to mLstService and
            // hides the feature if all are claimed.
            mSocketManager.PushMessage((int)SocketType.ACTIVITY, (int)ActivitySignal.VipShoppingInfoRequest, ServerGiftObj());
        }
    }

    // -----------------------------------------
    // 成长基金
    // -----------------------------------------
    private void LevelGiftCallback(ASObject response, ASObject request)
    {
        var actionResult = ObjectHelper.Get<ActionResult>(response["actionResult"]);

        if (actionResult.result == 1)
        {
            // Same pattern as signing in: empty hides LevelGift, any flag 2 lights its red dot,
            // none clears it.
            var levelAwards = ObjectHelper.Get<List<LevelGiftVO>>(response["levelAwardList"]);

            if (levelAwards.Count == 0)  // 打包版本七日奖励为空时设置
            {
                UpdateVisible("LevelGift", false);
                return;
            }

            // 判断是否有可领取状态
            for (int i = 0; i < levelAwards.Count; i++)
            {
                if (levelAwards[i].flag == 2)
                {
                    UpdateFlag("LevelGift", true, 0);
                    return;
                }
            }

            UpdateFlag("LevelGift", false, 0);
        }
    }

    // -----------------------------------------
    // VIP礼包
    // -----------------------------------------
    private void VipGiftCallback(ASObject response, ASObject request)
    {
        // The handler unregisters itself on its first reply, so later 25/2 replies, including
        // CheckRedDot's, are ignored until OnVipLevelup registers it again.
        mSocketManager.RemoveCallback(25, 2, VipGiftCallback);

        var actionResult = ObjectHelper.Get<ActionResult>(response["actionResult"]);

        if (actionResult.result == 1)
        {
            // can_buy 1 marks a new VIP gift on ShopModel and lights the Shop red dot; other
            // values change nothing.
            var gift = (int)response["can_buy"];

            if (gift == 1)
            {
                var shopModel = ModelManager.GetModel<ShopModel>();

                shopModel.NewVipGift = true;
                UpdateFlag("Shop", true, 0);
            }
        }
    }

    /// <summary>
    /// 查询邀请次数
    /// </summary>
    /// <param name="response"></param>
    /// <param name="request"></param>
    private void GetInviteTimesCallback(ASObject response, ASObject request)
    {
        // The full response goes to GetInviteTimesSucceed listeners, which read the counts
        // themselves; failures send nothing.
        if (ActionResult.Check(response["actionResult"],ActionResult.Type.LABEL))
        {
            NotifyAnObserver("GetInviteTimesSucceed", response);
        }
    }

    /// <summary>
    /// 节日活动信息
    /// </summary>
    /// <param name="response"></param>
    /// <param name="request"></param>
    private void GetFestivalInfoCallback(ASObject response, ASObject request)
    {
        var actionResult = ObjectHelper.Get<ActionResult>(response["actionResult"]);

        // Only result 0 hides the festival entry and, through UpdateVisible, sets IsHasFestivalDay
        // false.
        if (actionResult.result == 0)   // 服务器没开启
        {
            // 不显示节日活动模块
            UpdateVisible("FestivalActivity", false);
        }
    }

    // ------------------------------------------
    // 观察接收
    // ------------------------------------------
    private void OnLevelup(System.Object data)
    {
        // Platform hooks come first: each target group passes its own string to ExtraFunction, and
        // targets not listed make no call.
        if (Config.Target == PlatformTarget.DralaNix || Config.Target == PlatformTarget.BelbeDorDralaNix)
        {
            PlatformManager.GetInstance().ExtraFunction("levelUp");
        }
        else if (Config.Target == PlatformTarget.TiviCloud)
        {
            PlatformManager.GetInstance().ExtraFunction("levelUp");
        }
        else if (Config.Target == PlatformTarget.IDSAppStore || Config.Target == PlatformTarget.IDSYQCRAppStore 
            || Config.Target == PlatformTarget.IDSYJNAppStore || Config.Target == PlatformTarget.IDSYQCRGJBAppStore
            || Config.Target == PlatformTarget.IDSYJNOLAppStore || Config.Target == PlatformTarget.SM910APP)
        {
            PlatformManager.GetInstance().ExtraFunction("1003");
        }
        else if (Config.Target == PlatformTarget.AiPai)
        {
            PlatformManager.GetInstance().ExtraFunction("LevelUpMission");
        }
        else if (Config.Target == PlatformTarget.QuickAndroid || Config.Target == PlatformTarget.PriveVikQuickAndroid)
        {
            PlatformManager.GetInstance().ExtraFunction("1002,false");
        }
        else if (Config.Target == PlatformTarget.SM910Android)
        {
            PlatformManager.GetInstance().ExtraFunction("1003,0");
        }
        else if (Config.Target == PlatformTarget.DorvoZoAppStore)
        {
            PlatformManager.GetInstance().ExtraFunction("1001");
        }
        else if (Config.Target == PlatformTarget.DorvoZoAndroid)
        {
            PlatformManager.GetInstance().ExtraFunction("1003,0");
        }
        

        // During battle the panel is not shown here and mIsShowLevelUp keeps its value; outside
        // battle it is set true before ShowLevelUp goes out, so listeners can tell the panel
        // opened on its own.
        var model = ModelManager.GetModel<BattleModel>();
        // 判断升级是否是战斗 升级正常调
        if (!model.IsBattle)
        {
            mIsShowLevelUp = true;
            NotifyAnObserver("ShowLevelUp", null);
        }

        // 成长基金
        mSocketManager.PushMessage((int)SocketType.ACTIVITY, (int)ActivitySignal.LevelAwardsRequest, null);

        // Lineup sizes at the new level (argument -1) and the previous level are compared; 3 slots
        // before and 4 now lights Formation.
        var user = GlobalModel.GetUser();
        var lineupcount = user.GetLineupHeroCount(-1);
        var oldlineupcount = user.GetLineupHeroCount(user.level - 1);

        // 人物红点
        if (oldlineupcount != lineupcount)
        {
            UpdateFlag("Formation", true, 0);
        }

        // Same comparison for partner slots, which also marks a new partner on FormationModel.
        lineupcount = user.GetLineupPartnerCount(-1);
        oldlineupcount = user.GetLineupPartnerCount(user.level - 1);

        // 阵容开启武将为红点
        if (oldlineupcount != lineupcount)
        {
            var formationModel = ModelManager.GetModel<FormationModel>();
            formationModel.isNewPartner = true;
            UpdateFlag("Formation", true, 0);
        }

        //引导箭头部分 
        if (user.level > 6 && user.level != 10 && HasObserver("HideGuideArrow"))
        {

            // Skipped at level 6 and below, at level 10, and when nobody listens for
            // HideGuideArrow.
            NotifyAnObserver("HideGuideArrow", null);
        }

        var tacticsData = XmlModel.Get<XmlOpenConditions>("Tactics");


        // Tactics info is requested only when the new level equals the Tactics open_point; a
        // missing row skips it.
        if (tacticsData != null && tacticsData.open_point == user.level)
        {
            mSocketManager.PushMessage((int)SocketType.ARMSHALL, (int)ArmshallSingnal.TacticsInfo, null);
        }

        // 豪侠登场升级活动
        NotifyAnObserver("HeroShowActivityLevel", null);
    }

    private void OnVipLevelup(System.Object data)
    {
        // 请求一下VIP礼包
        mSocketManager.RegisterCallback(25, 2, VipGiftCallback);
        mSocketManager.PushMessage(25, 2, null);

        if (Config.Target == PlatformTarget.TiviCloud)
        {
            // The level held before this change is reported, then the snapshot moves to the
            // current level for the next event.
            PlatformManager.GetInstance().ExtraFunction("vipLevelUp," + mOldVipLevel);
            mOldVipLevel = GlobalModel.GetUser().vip_lv;
        }
    }

    private void OnInviteTeam(System.Object data)
    {
        // Created lazily, so Invites returns null until the first invite arrives.
        if (mInvites == null)
        {
            mInvites = new ListCollection();
        }

        // With more than ten stored the oldest is dropped before adding, so the list tops out at
        // eleven: eleven stored, drop to ten, add to eleven.
        if (mInvites.Count > 10)
        {
            mInvites.RemoveAt(0);
        }

        for (int i = 0; i < mInvites.Count; i++)
        {
            // An invite equal to a stored one is ignored without notifying; the comparison passes
            // data as CityInviteValue, so data of another type is compared as null.
            if (mInvites[i].Equals(data as CityInviteValue))
            {
                return;
            }
        }

        mInvites.Add(data);
        // ShowInvite carries no payload; listeners read Invites.
        NotifyAnObserver("ShowInvite", null);
    }

    private void OnTime12()
    {
        // Queued by CheckRedDot for the next 12:00; OnTime18 is the 18:00 counterpart.
        UpdateFlag("MoreActivity", true, 0);
    }

    private void OnTime18()
    {
        UpdateFlag("MoreActivity", true, 0);
    }

    // 清理红点
    private void OnTime24()
    {
        // 7日条目
        UpdateFlag("ServiceGift", true, 0);

        // 签到
        UpdateFlag("Sign", true, 0);

        // 公会红点
        var familyid = GlobalModel.GetUser().family_id > 0;
        // ArmyGroup is lit for users in a family and cleared otherwise.
        UpdateFlag("ArmyGroup", familyid, 0);

        // 七天神领取红点
        GlobalModel.GetUser().ext_icon[0] = 0;
        
        // 周六激活狂欢活动
        if (DateTime.Now.DayOfWeek.ToString() == "Saturday")
        {
            // 活动系统
            UpdateFlag("Activity", true, 0);
        }

        // 48小时检查豪侠启动时间
        CheckHeroShowAc();
    }

    // ------------------------------------------
    // 处理函数
    // ------------------------------------------
    private void UpdateShop(System.Object data)
    {
        // 商店刷新
        mSocketManager.PushMessage((int)SocketType.SHOP, (int)ShopSignal.InitShopRequest, null);
    }

    /// <summary>
    /// Both refresh handlers ignore their argument; they only push the request whose reply
    /// re-enters the matching shop handler.
    /// </summary>
    private void UpdateSecretStore(System.Object data)
    {
        // 神秘商店刷新
        mSocketManager.PushMessage((int)SocketType.SHOP, (int)ShopSignal.MysteryShopInfoRequest, null);
    }

    /// <summary>
    /// 执行夺宝
    /// </summary>
    public void DoGetMonster()
    {
        // Its reply reaches MonsterCallback, which queues this method again by the smallest
        // cooldown.
        mSocketManager.PushMessage((int)SocketType.ACTIVITY, (int)ActivitySignal.GetEvocationMonster, null);
    }

    /// <summary>
    /// 执行击杀怪物
    /// </summary>
    /// <param name="place"></param>
    public void DoHuntMonster(int place)
    {
        var request = new ASObject();

        request["place"] = place;  // 0：左边怪物  1：右边怪物
        // place travels in the request so MonsterHuntCallback can read it back from the request
        // side.
        mSocketManager.PushMessage((int)SocketType.ACTIVITY, (int)ActivitySignal.KillEvocationMonster, request);
    }

    /// <summary>
    /// 获取城内出现的粉怪
    /// </summary>
    public void DoGetMonsterBoss()
    {
        var cityBossMdl = ModelManager.GetModel<CityBossModel>();

        cityBossMdl.DoInitialize();
    }

    /// <summary>
    /// 更新线上奖励时间
    /// </summary>
    private void UpdateOnlineReward()
    {
        // Each tick lowers mOnlineRewardCD by one and publishes the new value through UpdateTime.
        mOnlineRewardCD--;
        UpdateRewardTime(mOnlineRewardCD);
    }

    /// <summary>
    /// 查询邀请次数
    /// </summary>
    public void DoGetInviteTimes()
    {
        mSocketManager.PushMessage((int)SocketType.US, (int)UserSignal.InviteNum, null);
    }

    /// <summary>
    /// 设置标识列表
    /// </summary>
    /// <param name="name"></param>
    /// <param name="value"></param>
    public void SetFlag(String name, Boolean value)
    {
        // SetFlag is the only writer of mFlagMap, so the state UpdateFlag compares against changes
        // only when this is called.
        if (mFlagMap.ContainsKey(name))
        {
            mFlagMap[name] = value;
        }
        else
        {
            mFlagMap.Add(name, value);
        }
    }

    /// <summary>
    /// 获取标识列表
    /// </summary>
    /// <param name="name"></param>
    /// <returns></returns>
    public Boolean GetFlag(String name)
    {
        // Names never set read as false.
        if (mFlagMap.ContainsKey(name))
        {
            return mFlagMap[name];
        }
        return false;
    }

    public void SetNewFlag(String name, Boolean value)
    {
        // mNewMap holds the 'new' markers the same way mFlagMap holds red dots; GetNewFlag reads
        // it back.
        if (mNewMap.ContainsKey(name))
        {
            mNewMap[name] = value;
        }
        else
        {
            mNewMap.Add(name, value);
        }
    }

    public Boolean GetNewFlag(String name)
    {
        if (mNewMap.ContainsKey(name))
        {
            return mNewMap[name];
        }
        return false;
    }

    /// <summary>
    /// 检查所有红点
    /// </summary>
    public void CheckRedDot()
    {
        // 每日Buff
        mSocketManager.PushMessage(1, 88, null);

        // 服务器商店
        mSocketManager.PushMessage((int)SocketType.SHOP, (int)ShopSignal.InitShopRequest, null);

        // 神秘商店
        mSocketManager.PushMessage((int)SocketType.SHOP, (int)ShopSignal.MysteryShopInfoRequest, null);

        // 线上奖励
        mSocketManager.PushMessage(23, (int)OnlineSignal.UestionInitRequest, null);

        // 签到
        mSocketManager.PushMessage((int)SocketType.ACTIVITY, (int)ActivitySignal.SignInRequest, null);

        // 七日奖励
        mSocketManager.PushMessage((int)SocketType.ACTIVITY, (int)ActivitySignal.SevenDayExRequest, ServerGiftObj());

        // 成长基金
        mSocketManager.PushMessage((int)SocketType.ACTIVITY, (int)ActivitySignal.LevelAwardsRequest, null);

        // VIP礼包
        mSocketManager.PushMessage(25, 2, null);

        // 七天登录
        mSocketManager.PushMessage((int)SocketType.WORK, (int)WorkSignal.SevenDayInfoRequest, SevenDayObj());

        // 六天豪侠启动时间
        mSocketManager.PushMessage(23, (int)OnlineSignal.GetHeroShowActivityCount, null);

        //七日神领取红点标记检查
        mSocketManager.PushMessage((int)SocketType.ACTIVITY, 42, SevenDayObj());

        var today = DateTime.Now;
        // Seconds since local midnight; 13:00:00 gives 46800.
        var nowRealSeconds = today.Hour * 3600 + today.Minute * 60 + today.Second;
        // Targets are seconds from today's midnight, and a passed hour rolls to the next day. At
        // 13:00:00 the 12:00 target becomes 36 * 3600 = 129600, so OnTime12 fires in 82800 s (23
        // h), while OnTime18 fires in 64800 - 46800 = 18000 s.
        var time12Seconds = today.Hour >= 12 ? 24 * 3600 + 12 * 3600 : 12 * 3600;
        var time18Seconds = today.Hour >= 18 ? 24 * 3600 + 18 * 3600 : 18 * 3600;
        // Midnight is always 86400, so from 13:00:00 OnTime24 fires in 39600 s; at exactly
        // 12:00:00 the 12:00 target already rolls a full day ahead.
        var time24Seconds = 24 * 3600;

        // Each CheckRedDot call adds these three delayed calls.
        UpdateManager.GetInstance().DelayCall(OnTime12, time12Seconds - nowRealSeconds);
        UpdateManager.GetInstance().DelayCall(OnTime18, time18Seconds - nowRealSeconds);
        UpdateManager.GetInstance().DelayCall(OnTime24, time24Seconds - nowRealSeconds);
    }

    /// <summary>
    /// 检查豪侠ActivitySeri
    /// </summary>
    public void CheckHeroShowAc()
    {
        // The reply goes to HeroShowAcitvityCallback; OnTime24 calls this for its daily recheck.
        mSocketManager.PushMessage(23, (int)OnlineSignal.GetHeroShowActivityCount, null);
    }

    /// <summary>
    /// 查询所有的组成为一个obj传给服务器
    /// </summary>
    private ASObject SevenDayObj()
    {
        var newObj = new ASObject();

        // Used for SevenDayInfoRequest and activity signal 42; both keys are fixed at 1.
        newObj["type"] = 1;
        newObj["day"] = 1;

        return newObj;
    }

    private ASObject ServerGiftObj()
    {
        var newObj = new ASObject();

        // type is the key ServiceGiftCallback and LuxuryInfoCallback test in the request; without
        // it their replies are dropped.
        newObj["type"] = 1;

        return newObj;
    }

    /// <summary>
    /// 检查是否有新手引导
    /// </summary>
    /// <returns></returns>
    public bool CheckGuide()
    {
        var user = GlobalModel.GetUser();
        var cons = XmlModel.GetAll<XmlOpenConditions>();

        for (int i = 0; i < cons.Count; i++)
        {
            // Only the first row whose open_point equals the current level and that has a guide
            // step runs; later matches at the same level do not.
            if (cons[i].open_point == user.level && cons[i].guide_step != 0)
            {
                var guideModel = ModelManager.GetModel<GuideModel>();

                guideModel.Execute(cons[i]);

                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// 更新在线时间
    /// </summary>
    /// <param name="time"></param>
    public void UpdateRewardTime(int time)
    {
        // The time is published as given; OnlineRewardCallback sends 0 when the reward is
        // claimable.
        NotifyAnObserver("UpdateTime", time);
    }

    /// <summary>
    /// 更新可见
    /// </summary>
    /// <param name="name"></param>
    /// <param name="visible"></param>
    public void UpdateVisible(String name, Boolean visible)
    {
        var value = new CityNavigationValue();

        value.name = name;
        value.value = visible;
        NotifyAnObserver("UpdateVisible", value);

        // Besides notifying, visibility for SevenDay and FestivalActivity is kept for
        // IsHasSevenDay and IsHasFestivalDay, both true until hidden.
        if (value.name == "SevenDay")
        {
            mIsHasSevenDay = value.value;
        }
        else if (value.name == "FestivalActivity")
        {
            mIsHasFestivalDay = value.value;
        }
    }

    /// <summary>
    /// 更新可用
    /// </summary>
    /// <param name="name"></param>
    /// <param name="enable"></param>
    public void UpdateEnable(String name, Boolean enable)
    {
        var value = new CityNavigationValue();

        value.name = name;
        value.value = enable;
        NotifyAnObserver("UpdateEnable", value);
    }

    /// <summary>
    /// 更新Flag
    /// </summary>
    /// <param name="name"></param>
    /// <param name="value"></param>
    /// <param name="num"></param>
    public void UpdateFlag(String name, Boolean value, int num = 0)
    {
        // Notifies only on a change relative to mFlagMap: clearing goes out when the stored flag
        // is true, setting when it is absent or false. This method never writes the map, so
        // UpdateFlag(name, true) notifies every time until SetFlag stores true.
        if (!value && mFlagMap.ContainsKey(name) && mFlagMap[name]
            || value && (!mFlagMap.ContainsKey(name) || !mFlagMap[name]))
        {
            var cnValue = new CityNavigationValue();

            cnValue.name = name;
            cnValue.value = value;
            // num is passed through to listeners; every call in this file uses 0.
            cnValue.number = num;
            NotifyAnObserver("UpdateFlag", cnValue);
        }
    }

    public void UpdateNewFlag(String name, Boolean value)
    {
        // Clearing always notifies; setting is suppressed when mFlagMap already holds true for the
        // name.
        if (!value || value && (!mFlagMap.ContainsKey(name) || !mFlagMap[name]))
        {
            var cnValue = new CityNavigationValue();

            cnValue.name = name;
            cnValue.value = value;
            NotifyAnObserver("UpdateNew", cnValue);
        }
    }

    // ------------------------------------------
    // 属性
    // ------------------------------------------
    public ListCollection Invites
    {
        get
        {
            // Null until OnInviteTeam first runs.
            return mInvites;
        }
    }

    public bool IsHasSevenDay
    {
        get
        {
            return mIsHasSevenDay;
        }
    }

    public bool IsHasFestivalDay
    {
        get
        {
            return mIsHasFestivalDay;
        }
    }

    public bool IsShowLevelUp
    {
        get
        {
            // Set true only by OnLevelup outside battle; resetting is left to callers of the
            // setter.
            return mIsShowLevelUp;
        }
        set
        {
            mIsShowLevelUp = value;
        }
    }

    // ------------------------------------------

    public override void Destroy()
    {
        // Socket callbacks registered in the constructor are removed here, along with the three
        // observers.
        mSocketManager.RemoveCallback((int)SocketType.SHOP, (int)ShopSignal.InitShopRequest, ShopCallback);
        mSocketManager.RemoveCallback((int)SocketType.SHOP, (int)ShopSignal.MysteryShopInfoRequest, SecretStoreCallback);
        mSocketManager.RemoveCallback(23, (int)OnlineSignal.UestionInitRequest, OnlineRewardCallback);
        mSocketManager.RemoveCallback((int)SocketType.ACTIVITY, (int)ActivitySignal.SignInRequest, SignCallback);
        mSocketManager.RemoveCallback((int)SocketType.ACTIVITY, (int)ActivitySignal.SevenDayExRequest, ServiceGiftCallback);
        mSocketManager.RemoveCallback((int)SocketType.ACTIVITY, (int)ActivitySignal.LevelAwardsRequest, LevelGiftCallback);
        mSocketManager.RemoveCallback(25, 2, VipGiftCallback);
        mSocketManager.RemoveCallback((int)SocketType.WORK, (int)WorkSignal.SevenDayInfoRequest, GetSevenDayInfoCallback);
        mSocketManager.RemoveCallback((int)SocketType.ACTIVITY, (int)ActivitySignal.VipShoppingInfoRequest, LuxuryInfoCallback);
        mSocketManager.RemoveCallback((int)SocketType.ACTIVITY, (int)ActivitySignal.GetEvocationMonster, MonsterCallback);
        mSocketManager.RemoveCallback((int)SocketType.ACTIVITY, (int)ActivitySignal.KillEvocationMonster, MonsterHuntCallback);
        mSocketManager.RemoveCallback(23, (int)OnlineSignal.GetHeroShowActivityCount, HeroShowAcitvityCallback);
        mSocketManager.RemoveCallback((int)SocketType.ACTIVITY, (int)ActivitySignal.GetCityBossInfo, MonsterBossCallback);
        mSocketManager.RemoveCallback((int)SocketType.US, (int)UserSignal.InviteNum, GetInviteTimesCallback);
        mSocketManager.RemoveCallback((int)SocketType.ACTIVITY, (int)ActivitySignal.GetEvocationMonster, GetFestivalInfoCallback);
        mGlobalModel.RemoveObserver("UserLevelup", OnLevelup);
        mGlobalModel.RemoveObserver("VipLevelup", OnVipLevelup);
        mGlobalModel.RemoveObserver("InviteTeam", OnInviteTeam);
        // The GlobalModel reference is released once its observers are removed; mSocketManager is
        // kept.
        mGlobalModel = null;

        base.Destroy();
    }
}
