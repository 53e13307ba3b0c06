/*
 * Drives the idle-battle screen. It binds the scene's widgets, subscribes to several models'
 * notifications, and turns those notifications and the player's taps into label, button, red-dot
 * and popup updates. Control enters through Start, which must finish (setting mIsInit) before the
 * timer and battle handlers touch widgets; afterwards model events such as the battle-list
 * refresh, battle finish and user updates re-run the matching refresh methods. Three UpdateManager
 * timers tick once a second for the next-encounter label, the order refill bar and the
 * auto-challenge countdown, and each is removed before it is added again. Spoils, experience and
 * silver totals start from the user's offline data and grow with drop events from the embedded
 * battle view, and OnDestroy undoes the observer and timer registrations.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Screen controller whose Start and OnDestroy override the base Controller hooks; Start calls the
/// base version last.
/// </summary>
public class HandUpController : Controller
{
    private HandUpModel mHandUpModel;
    private BattleModel mBattleModel;
    private LoginModel mLoginModel;
    private CityModel mCityModel;
    private GlobalModel mGlobalModel;
    private HandUpBattleController mHandUpBattleController;
    private HandUpHeroJumpController mHandUpHeroJumpController;

    private GameObject mGoResource;
    private GameObject mGoNextTime;

    private UILabel mLblNextTime;

    private UIButton mBtnStartBoss;
    private UIProgressBar mOrderProgressBar;
    private UILabel mLblOrderTimer;
    private UISprite mSprStartBoss;
    private UIProgressBar mProgressBar;
    private UILabel mLblProgressBar;

    private UISprite mBtnBox;
    private GameObject mBoxLight;

    private UIButton mBtnMopup;
    private UIButton mBtnAuto;
    private UIButton mBtnTimeJump;
    private UIButton mBtnMission;
    private UIButton mBtnShopSale;
    private UIButton mBtnSevenDay;
    private UIButton mBtnHandupFestivalActivity;
    private UIButton mBtnFirstGift;
    private UIButton mBtnHeroActivity;
    private SubUserInfoController mSubUserInfo;
    private UIButton mInviteButton;
    private UIButton mBtnCollectStar;
    private GameObject collectStarGO;
    private UIButton mBtnDungeon;
    private GameObject fightSelectGO;

    /// <summary>
    /// Set once Start has bound the widgets; OnUpdateUserTimer and ShowBattle do nothing while it
    /// is false, because the labels and controllers they use are still null before then.
    /// </summary>
    private bool mIsInit;
    /// <summary>
    /// Remembers a ShowBattle request; if it arrives before Start has bound the widgets, Start
    /// replays it once mIsInit is set.
    /// </summary>
    private bool mIsShowBattle;
    /// <summary>
    /// Running totals shown in the top labels, seeded in Start from the user's gj record and raised
    /// by Handler for each drop the battle view reports.
    /// </summary>
    private int mSpoils;
    private int mExp;
    private int mSilver;

    private UILabel mLblSpoils;
    private UILabel mLblExp;
    private UILabel mLblSilver;
    private UILabel mLblTitle;
    private UILabel mLblResouceSilverNow;
    private UILabel mLblResouceSilverNext;
    private UILabel mLblResouceExpNow;
    private UILabel mLblResouceExpNext;

    private UISprite mSprCheck;
    private UILabel mLblCountDown;

    /// <summary>
    /// Seconds left before auto-challenge starts the next boss battle; set to 2 after a win and
    /// decremented by UpdateAutoTimer.
    /// </summary>
    private int mCountDown;

    /// <summary>
    /// Every gift row from XmlModel; only the first is used, as the gift requested by a box claim
    /// when hgbox is 0.
    /// </summary>
    private List<XmlGuajiGift> mXmlsGift;

    /// <summary>
    /// Created on demand by OnShowGuideArrow; after Destroy in OnHideGuideArrow, Unity's overloaded
    /// null comparison treats it as null, so a later show builds a new arrow.
    /// </summary>
    private GameObject mGuideArrow;
    private UISprite mSprMask;

    /// <summary>
    /// Non-null once the invite popup exists; OnShowInvite keeps the invite button hidden while it
    /// does.
    /// </summary>
    private GameObject mInvitePopup;
    /// <summary>
    /// While true, the start-boss label stays visible in the partly filled order range. It is
    /// cleared when the bar drops below 0.2 and set again when the bar fills or the refill timer
    /// ends.
    /// </summary>
    private bool mIsFirstSetOrder = true;

    private NightFairModel mNightFairModel;

    private HandUpBackgroundMove mBackgroundMove;

    private DungeonModel mDungeonModel;


    /// <summary>
    /// Finds each widget by its path under this transform, wires click handlers, subscribes to
    /// models, then seeds the totals and draws the view; the path strings must match the prefab
    /// hierarchy.
    /// </summary>
    protected override void Start()
    {
        mGoResource = UnityHelper.GetObject(transform, "Foreground/Top/Resource");
        mGoNextTime = UnityHelper.GetObject(transform, "Foreground/Top/NextTime");
        mLblNextTime = UnityHelper.GetLabel(transform, "Foreground/Top/NextTime/Label");

        mBtnStartBoss = UnityHelper.GetButton(transform, "Foreground/Bottom/StartBoss");
        mBtnDungeon = UnityHelper.GetButton(transform, "Foreground/Bottom/Dungeon");
        mBtnMission = UnityHelper.GetButton(transform, "Foreground/Top/BecomeStrong");
        mBtnShopSale = UnityHelper.GetButton(transform, "Foreground/Top/ShopSale");
        mBtnCollectStar = UnityHelper.GetButton(transform, "Foreground/Top/CollectStarButton");
        mSubUserInfo = UnityHelper.Get<SubUserInfoController>(transform, "Foreground/SubUserInfoBattle");
        mBtnSevenDay = UnityHelper.GetButton(transform, "Foreground/Top/HandupSevenDay");
        mBtnHandupFestivalActivity = UnityHelper.GetButton(transform, "Foreground/Top/HandupFestivalActivity");
        mBtnFirstGift = UnityHelper.GetButton(transform, "Foreground/Top/FirstGift");
        mBtnHeroActivity = UnityHelper.GetButton(transform, "Foreground/Top/HeroActivity");

        mProgressBar = UnityHelper.Get<UIProgressBar>(transform, "Foreground/Center/Progress");
        mLblProgressBar = UnityHelper.GetLabel(mProgressBar, "Label");
        mBtnBox = UnityHelper.GetSprite(transform, "Foreground/Center/Box");
        mBoxLight = UnityHelper.GetObject(mBtnBox, "Light");

        mBtnMopup = UnityHelper.GetButton(transform, "Foreground/Center/Mopup");
        mBtnAuto = UnityHelper.GetButton(transform, "Foreground/Center/Auto");
        mBtnTimeJump = UnityHelper.GetButton(transform, "Foreground/Bottom/FastHangUp");

        mInviteButton = UnityHelper.GetButton(transform, "Foreground/Center/InviteButton");
        EventDelegate.Add(mInviteButton.onClick, OnClickInvite);

        mSprStartBoss = UnityHelper.GetSprite(mBtnStartBoss, "Label");
        mOrderProgressBar = UnityHelper.Get<UIProgressBar>(mBtnStartBoss, "ProgressBar");
        mLblOrderTimer = UnityHelper.GetLabel(mOrderProgressBar, "Time");

        mSprCheck = UnityHelper.GetSprite(mBtnAuto, "Check");

        mLblCountDown = UnityHelper.GetLabel(transform, "Foreground/Center/CountDown");

        mLblSpoils = UnityHelper.GetLabel(transform, "Foreground/Top/Spoils/Label");
        mLblExp = UnityHelper.GetLabel(transform, "Foreground/Top/Soul/Label");
        mLblSilver = UnityHelper.GetLabel(transform, "Foreground/Top/Silver/Label");
        mLblTitle = UnityHelper.GetLabel(transform, "Foreground/Top/Title/Label");

        mLblResouceSilverNow = UnityHelper.GetLabel(transform, "Foreground/Top/Resource/Silver/Label");
        mLblResouceSilverNext = UnityHelper.GetLabel(transform, "Foreground/Top/Resource/Silver/Arrow/Label");
        mLblResouceExpNow = UnityHelper.GetLabel(transform, "Foreground/Top/Resource/Exp/Label");
        mLblResouceExpNext = UnityHelper.GetLabel(transform, "Foreground/Top/Resource/Exp/Arrow/Label");

        mSprMask = UnityHelper.GetSprite(transform, "Foreground/Mask");
        // The mask height follows the real screen height minus 350, so a height of 1280 gives 930.
        mSprMask.height = (int)(Config.RealHeight - 350.0f);

        EventDelegate.Add(mBtnStartBoss.onClick, OnClickStartBoss);
        EventDelegate.Add(mBtnDungeon.onClick, OnClickDungeon);
        EventDelegate.Add(mBtnCollectStar.onClick, OnClickCollectStar);
        EventDelegate.Add(mBtnMopup.onClick, OnClickMopup);
        EventDelegate.Add(mBtnAuto.onClick, OnClickAuto);
        EventDelegate.Add(mBtnTimeJump.onClick, OnClickTimeJump);
        EventDelegate.Add(mBtnMission.onClick, OnClickMission);
        EventDelegate.Add(mBtnShopSale.onClick, OnClickShopSale);
        EventDelegate.Add(mBtnSevenDay.onClick, OnClickSevenDay);
        EventDelegate.Add(mBtnHandupFestivalActivity.onClick, OnClickFestivalActivity);
        EventDelegate.Add(mBtnFirstGift.onClick, OnClickFirstGfit);
        EventDelegate.Add(mBtnHeroActivity.onClick, OnClickHeroActivity);
        // The box is a sprite, not a UIButton, so its click goes through UIEventListener, which
        // passes the clicked GameObject to OnClickBox.
        UIEventListener.Get(mBtnBox.gameObject).onClick = OnClickBox;

        mHandUpHeroJumpController = UnityHelper.Get<HandUpHeroJumpController>(transform, "Foreground/HandUpHeroJumpView");

        mBackgroundMove = UnityHelper.Get<HandUpBackgroundMove>(transform, "Background");

        // Observer names are plain strings; each registration here has a matching RemoveObserver
        // in OnDestroy, and any new one needs both.
        mHandUpModel = ModelManager.GetModel<HandUpModel>();
        mHandUpModel.AddObserver("GetHandUpBattleListComplete", OnGetHandUpBattleListComplete);
        mHandUpModel.AddObserver("HandUpGetRewardComplete", OnHandUpGetRewardComplete);
        mHandUpModel.AddObserver("HandUpQuickBattleComplete", OnHandUpQuickBattleComplete);
        mHandUpModel.AddObserver("HandUpTimeJumpComplete", OnHandUpTimeJumpComplete);
        mHandUpModel.AddObserver("BattleFinish", OnBattleFinish);
        mHandUpModel.AddObserver("HandUpBattleAuto", OnHandUpBattleAuto);
        mHandUpModel.AddObserver("On_Show_Guide_HandUp_Fight", OnShowGuideArrow);

        mLoginModel = ModelManager.GetModel<LoginModel>();
        mLoginModel.AddObserver("EnterSucceed", GetOutLineReward);

        mBattleModel = ModelManager.GetModel<BattleModel>();
        mBattleModel.AddObserver("BattleFinish", OnNormalBattleFinish);

        mCityModel = ModelManager.GetModel<CityModel>();
        mCityModel.AddObserver("ShowCityActive", OnShowCityActive);
        mCityModel.AddObserver("HideCityActive", OnHideCityActive);
        mCityModel.AddObserver("UpdateFlag", OnUpdateFlag);
        mCityModel.AddObserver("ShowInvite", OnShowInvite);
        mCityModel.AddObserver("HideInvite", OnHideInvite);
        mCityModel.AddObserver("UpdateVisible", OnUpdateVisible);

        mGlobalModel = ModelManager.GetModel<GlobalModel>();
        mGlobalModel.AddObserver("UpdateUserAfter", OnUpdateUserTimer);
        mGlobalModel.AddObserver("UpdateHaspay", OnUpdateHaspay);

        mDungeonModel = ModelManager.GetModel<DungeonModel>();
        // Requests collect-star data, which OnCheckCollectStar later reads from
        // mDungeonModel.mCollectStarData.
        mDungeonModel.DoDungeonCollectStar();
        mDungeonModel.AddObserver("GetCollectStarSuccess", OnCheckCollectStar);
        mDungeonModel.AddObserver("ActivityDungeonResult", OnCheckActivityRedDot);

        mXmlsGift = XmlModel.GetAll<XmlGuajiGift>();

        mSilver = GlobalModel.GetUser().gj.silver;
        mExp = GlobalModel.GetUser().gj.uexp;

        // The spoils counter starts as the number of '|'-separated entries in the offline reward
        // string.
        string[] reward = GlobalModel.GetUser().gj.reward.Split('|');
        mSpoils = reward.Length;
        mLblSpoils.text = mSpoils.ToString();
        mLblExp.text = mExp.ToString();
        mLblSilver.text = mSilver.ToString();

        // From here on the timer and battle handlers may touch the widgets bound above.
        mIsInit = true;

        // Replays a ShowBattle call that came in before initialization finished.
        if (mIsShowBattle)
        {
            ShowBattle();
        }


        // Draws the current battle-list state at once; GetOutLineReward then may show the offline
        // report and asks the model for a fresh list.
        OnGetHandUpBattleListComplete();
        GetOutLineReward();
        ModelManager.GetModel<ServiceGiftModel>().DoNewServerInfoRequest();

        // Open conditions are looked up by the button GameObject's name, so renaming that object
        // in the prefab changes which row applies.
        XmlOpenConditions condition = XmlModel.Get<XmlOpenConditions>(mBtnShopSale.gameObject.name);
        if (GlobalModel.GetUser().level >= condition.open_point)
        {
            mNightFairModel = ModelManager.GetModel<NightFairModel>();
            mNightFairModel.AddObserver("Select", OnRefreshRedPoint);
            // The shop button's visibility is then decided by OnRefreshRedPoint whenever the model
            // notifies Select.
            mNightFairModel.DoOpen();
        }
        else
        {
            mBtnShopSale.gameObject.SetActive(false);
        }

        mBackgroundMove.StartMove();

        CheckFirstPay();

        // ext_icon is read by fixed slot. Slot 31 above zero shows the festival button, -1 hides
        // it, and any other value leaves the button's current state unchanged.
        UserValue user = GlobalModel.GetUser();
        //节日活动
        if (user.ext_icon[31] > 0)
        {
            mBtnHandupFestivalActivity.gameObject.SetActive(true);
        }
        else if (user.ext_icon[31] == -1)
        {
            mBtnHandupFestivalActivity.gameObject.SetActive(false);
        }
        bool festivalRed = user.ext_icon[31] > 0;
        SetRedpot(mBtnHandupFestivalActivity.gameObject, festivalRed);

        //ExtIcon[21] - 7天奖励相关红点
        //ExtIcon[18] - 战力飙升 ExtIcon[19] - 战力飙升领取
        bool sevenRed = user.ext_icon[21] > 0;
        // The become-strong button gets a red dot if either of its two slots is positive.
        bool comRed = (user.ext_icon[18] > 0 || user.ext_icon[19] > 0);
        SetRedpot(mBtnSevenDay.gameObject, sevenRed);
        SetRedpot(mBtnMission.gameObject, comRed);
        base.Start();
    }

    /// <summary>
    /// Shows the offline idle report when the user's gj record carries any reward, silver or
    /// experience, but only for users with is_newer equal to 1. In every case it ends by requesting
    /// a fresh battle list. It is also bound to LoginModel's EnterSucceed, so it runs again after
    /// each login.
    /// </summary>
    private void GetOutLineReward(object data = null)
    {
        var val = GlobalModel.GetUser().gj;
        if (val.reward != string.Empty || val.silver > 0 || val.uexp > 0)
        {
            if (mGlobalModel.User.is_newer == 1)
            {
                // The counts come from mtime: one event per 60 and one special event per 600, so
                // an mtime of 3600 reads as 60 events, 6 of them special. The stage number shown
                // is gid minus 661000.
                string content = string.Format("您離線掛機了[00ff00] {0} [-]\n在 [00ff00]第{1}關[-] 完成 [00ff00]{2}[-] 次事件，其中 [00ff00]{3}[-] 次為特殊事件"
                    , TimeHelper.GetStringToChineseNoSecond(val.mtime), val.gid - 661000, Mathf.FloorToInt(val.mtime / 60), Mathf.FloorToInt(val.mtime / 600));
                // When the popup closes, users at level 20 or above with VIP display enabled are
                // sent on to the HeroShowActivity module through CityModel.
                HangUpFastRewardPopup.Show(GetOutLineRewardList(val), (object a) =>
                {
                    if (GlobalModel.GetUser().level >= 20 && Config.IsShowVip == true)
                    {
                        ModelManager.GetModel<CityModel>().NotifyAnObserver("ShowModuleAndHideHandUp", "HeroShowActivity");
                    }

                }, content, "離線掛機報告");
            }
        }
        mHandUpModel.DoHandUpBattleList();
    }

    /// <summary>
    /// Parses "bid,id,num" entries separated by '|' and merges entries that share an id by summing
    /// num, keeping the first bid seen. It returns null, not an empty list, when the reward string
    /// is empty. For "1,101,5|1,101,3|2,202,1" it yields id 101 with 8 and id 202 with 1.
    /// </summary>
    private List<ResourceValue> GetOutLineRewardList(HandUpLeaveValue val)
    {
        List<ResourceValue> resource = null;
        if (val.reward != string.Empty)
        {
            string[] rewards = val.reward.Split('|');
            List<ResourceValue> temps = new List<ResourceValue>();
            for (int i = 0; i < rewards.Length; i++)
            {
                string[] rewardList = rewards[i].Split(',');
                // Each entry needs three integer fields; int.Parse throws FormatException on other
                // text, and an entry with fewer fields throws IndexOutOfRangeException.
                int bid = int.Parse(rewardList[0]);
                int id = int.Parse(rewardList[1]);
                int num = int.Parse(rewardList[2]);
                if (temps.Count > 0)
                {
                    // Linear scan: add to the matching id and stop, or append a new entry once the
                    // last element has been checked without a match.
                    for (int j = 0; j < temps.Count; j++)
                    {
                        if (temps[j].id == id)
                        {
                            temps[j].num += num;
                            break;
                        }

                        if (j == temps.Count - 1)
                        {
                            ResourceValue resourceValue = new ResourceValue();
                            resourceValue.bid = bid;
                            resourceValue.id = id;
                            resourceValue.num = num;
                            temps.Add(resourceValue);
                            break;
                        }
                    }
                }
                else
                {
                    ResourceValue resourceValue = new ResourceValue();
                    resourceValue.bid = bid;
                    resourceValue.id = id;
                    resourceValue.num = num;
                    temps.Add(resourceValue);
                }
            }
            resource = temps;
        }
        return resource;
    }

    /// <summary>
    /// Each model is null-checked because Start may not have run, and mNightFairModel is set only
    /// once the player meets the shop's level condition.
    /// </summary>
    protected override void OnDestroy()
    {
        if (mHandUpModel != null)
        {
            mHandUpModel.RemoveObserver("GetHandUpBattleListComplete", OnGetHandUpBattleListComplete);
            mHandUpModel.RemoveObserver("HandUpGetRewardComplete", OnHandUpGetRewardComplete);
            mHandUpModel.RemoveObserver("HandUpQuickBattleComplete", OnHandUpQuickBattleComplete);
            mHandUpModel.RemoveObserver("HandUpTimeJumpComplete", OnHandUpTimeJumpComplete);
            mHandUpModel.RemoveObserver("BattleFinish", OnBattleFinish);
            mHandUpModel.RemoveObserver("HandUpBattleAuto", OnHandUpBattleAuto);
            mHandUpModel.RemoveObserver("On_Show_Guide_HandUp_Fight", OnShowGuideArrow);
        }

        if (mBattleModel != null)
        {
            mBattleModel.RemoveObserver("BattleFinish", OnNormalBattleFinish);
        }

        if (mNightFairModel != null)
        {
            mNightFairModel.RemoveObserver("Select", OnRefreshRedPoint);
        }

        if (mLoginModel != null)
        {
            mLoginModel.RemoveObserver("EnterSucceed", GetOutLineReward);
        }

        if (mCityModel != null)
        {
            mCityModel.RemoveObserver("ShowCityActive", OnShowCityActive);
            mCityModel.RemoveObserver("HideCityActive", OnHideCityActive);
            mCityModel.RemoveObserver("UpdateFlag", OnUpdateFlag);
            mCityModel.RemoveObserver("ShowInvite", OnShowInvite);
            mCityModel.RemoveObserver("HideInvite", OnHideInvite);
            mCityModel.RemoveObserver("UpdateVisible", OnUpdateVisible);
        }

        if (mGlobalModel != null)
        {
            mGlobalModel.RemoveObserver("UpdateUserAfter", OnUpdateUserTimer);
            mGlobalModel.RemoveObserver("UpdateHaspay", OnUpdateHaspay);
        }

        if (mDungeonModel != null)
        {
            mDungeonModel.RemoveObserver("GetCollectStarSuccess", OnCheckCollectStar);
            mDungeonModel.RemoveObserver("ActivityDungeonResult", OnCheckActivityRedDot);
        }

        // All three timer handlers are removed unconditionally, covering whichever were running.
        UpdateManager.GetInstance().RemoveTimerHandler(UpdateTimer);
        UpdateManager.GetInstance().RemoveTimerHandler(UpdateAutoTimer);
        UpdateManager.GetInstance().RemoveTimerHandler(UpdateOrderTimer);
    }

    /// <summary>
    /// Starts the next boss fight, unless auto-challenge is already running; in that case it only
    /// shows a notice and leaves the guide arrow in place.
    /// </summary>
    private void OnClickStartBoss()
    {
        AudioManager.GetInstance().PlaySound("start_fight");
        if (mHandUpModel.IsAutoChallenge)
        {
            LabelAlert.Show("正在自動挑戰中...");
            return;
        }
        // At gid 661000 the target is that same id; otherwise it is the next id, so gid 661004
        // targets 661005.
        int toBoss = mHandUpModel.HandUpBattleListValue.gid == 661000 ? mHandUpModel.HandUpBattleListValue.gid : mHandUpModel.HandUpBattleListValue.gid + 1;

        XmlGuaji xmlBoss = XmlModel.Get<XmlGuaji>(toBoss);
        // A missing config row for the target id means there is no further boss to fight.
        if (xmlBoss == null)
        {
            LabelAlert.Show("已戰勝所有Boss");
        }
        else if (xmlBoss.pass_gift == "0" || xmlBoss.pass_gift == string.Empty)
        {
            // A pass_gift of "0" or empty starts the fight directly; any other value opens the
            // dungeon fight-select prefab for that npc at degree 0.
            mHandUpModel.DoHandUpBossBattle();
        }
        else
        {
            // The fight-select view is parented to this screen and is torn down through
            // OnDestroyFightSelect, which is set as its eventHandler.
            GameObject Prefab = AssetManager.LoadAtModule("DungeonFightSelect", "Dungeon");
            fightSelectGO = Instantiate(Prefab) as GameObject;
            fightSelectGO.transform.parent = transform;
            fightSelectGO.transform.localScale = Vector3.one;

            DungeonNpcArmyInfoVO data = new DungeonNpcArmyInfoVO();
            data.npc_id = toBoss;
            data.degree = 0;
            DungeonFightController dfc = fightSelectGO.GetComponent<DungeonFightController>();
            dfc.Data = data;
            dfc.CommitData();
            dfc.eventHandler = OnDestroyFightSelect;
        }
        // Runs on every path except the auto-challenge early return.
        OnHideGuideArrow();
    }

    private void OnClickDungeon()
    {
        AudioManager.GetInstance().PlaySound("icon_button");
        // The daily dungeon is gated at level 25.
        if (GlobalModel.GetUser().level < 25)
        {
            LabelAlert.Show("25級開啟日常副本");
            return;
        }

        // Zero scale hides this screen while leaving its GameObject active, so ShowBattle's
        // activeSelf check still passes.
        transform.localScale = Vector3.zero;
        ModuleManager.Show("Dungeon");
    }

    /// <summary>
    /// Opens the box popup with the current hgbox and whether the progress bar is full; the popup's
    /// callback decides which gift to claim.
    /// </summary>
    private void OnClickBox(GameObject go)
    {
        AudioManager.GetInstance().PlaySound("icon_button");
        HandUpBoxRewardPopup.Show(mHandUpModel.HandUpBattleListValue.hgbox, mProgressBar.value >= 1.0f, (string name, object data) =>
        {
            // With hgbox 0 the first configured gift is requested. Otherwise the current gift's
            // next_gift is requested, and a missing row or a next_gift of 0 ends the chain with a
            // notice.
            if (mHandUpModel.HandUpBattleListValue.hgbox == 0)
            {
                mHandUpModel.DoHandUpGetReward(mXmlsGift[0].id);
            }
            else
            {
                XmlGuajiGift xmlGuajiGift = XmlModel.Get<XmlGuajiGift>(mHandUpModel.HandUpBattleListValue.hgbox);
                if (xmlGuajiGift != null && xmlGuajiGift.next_gift != 0)
                {
                    mHandUpModel.DoHandUpGetReward(xmlGuajiGift.next_gift);
                }
                else
                {
                    LabelAlert.Show("已領取所有關卡獎勵");
                }
            }
        });
    }

    /// <summary>
    /// The popup reports its choice in data, which is unboxed as int for the quick battle; a value
    /// of any other type throws InvalidCastException.
    /// </summary>
    private void OnClickMopup()
    {
        AudioManager.GetInstance().PlaySound("icon_button");
        HandUpMopupPopup.Show((string name, object data) =>
        {
            mHandUpModel.DoHandUpQuickBattle((int)data);
        });
    }

    /// <summary>
    /// Toggles auto-challenge. Turning it on starts a boss battle at once, and each win restarts it
    /// through OnNormalBattleFinish and UpdateAutoTimer until a loss or a second click turns it
    /// off.
    /// </summary>
    private void OnClickAuto()
    {
        if (!mHandUpModel.IsAutoChallenge)
        {
            mHandUpModel.IsAutoChallenge = true;
            mSprCheck.gameObject.SetActive(true);
            mHandUpModel.DoHandUpBossBattle();
        }
        else
        {
            mHandUpModel.IsAutoChallenge = false;
            mSprCheck.gameObject.SetActive(false);
            // Turning it off also cancels a pending countdown, so no further battle fires.
            UpdateManager.GetInstance().RemoveTimerHandler(UpdateAutoTimer);
            mLblCountDown.text = string.Empty;
        }
    }

    private void OnClickTimeJump()
    {
        AudioManager.GetInstance().PlaySound("icon_button");
        // The popup gets the whole battle-list value; confirming requests the time jump.
        HandUpFastHandUpPopup.Show(mHandUpModel.HandUpBattleListValue, (string name, object data) =>
        {
            mHandUpModel.DoHandUpTimeJump();
        });
    }

    private void OnClickMission()
    {
        // The level gate comes from the BecomeStrong open-condition row; below open_point, that
        // row's own point_out text is shown.
        XmlOpenConditions xml = XmlModel.Get<XmlOpenConditions>("BecomeStrong");
        if (GlobalModel.GetUser().level < xml.open_point)
        {
            LabelAlert.Show(xml.point_out);
            return;
        }
        ModelManager.GetModel<CityModel>().NotifyAnObserver("ShowModuleAndHideHandUp", "BecomeStrong");
    }

    private void OnClickShopSale()
    {
        AudioManager.GetInstance().PlaySound("icon_button");
        NightFairPopup.Show();
    }

    private void OnClickSevenDay()
    {
        ModelManager.GetModel<CityModel>().NotifyAnObserver("ShowModuleAndHideHandUp", "SevenDay");
    }

    private void OnClickFestivalActivity()
    {
        ModelManager.GetModel<CityModel>().NotifyAnObserver("ShowModuleAndHideHandUp", "FestivalActivity");
    }
    private void OnClickFirstGfit()
    {
        MoreActivityModel more = ModelManager.GetModel<MoreActivityModel>();
        // Sets the activity module's default entry before CityModel is asked to open
        // HeroShowActivity, so the value is already in place when the module opens.
        more.defaultModule = "FirstCharge";
        ModelManager.GetModel<CityModel>().NotifyAnObserver("ShowModuleAndHideHandUp", "HeroShowActivity");
    }
    private void OnClickHeroActivity()
    {
        ModelManager.GetModel<CityModel>().NotifyAnObserver("ShowModuleAndHideHandUp", "HeroShowActivity");
    }
    /// <summary>
    /// Callback from the fight-select view; the field is cleared even when the object is already
    /// gone, so no stale reference remains.
    /// </summary>
    private void OnDestroyFightSelect()
    {
        if (fightSelectGO != null)
        {
            Destroy(fightSelectGO);
        }
        fightSelectGO = null;
    }

    /// <summary>
    /// Redraws everything that depends on the battle list: background map, next-encounter label and
    /// timer, box progress, stage title, hourly yields and collect-star state, then button
    /// visibility by level. Without a list only the button part runs; at gid 661000 the method
    /// returns right after the label, skipping everything below it.
    /// </summary>
    private void OnGetHandUpBattleListComplete(object data = null)
    {
        if (mHandUpModel.HandUpBattleListValue != null)
        {
            XmlGuaji xmlGuaji = XmlModel.Get<XmlGuaji>(mHandUpModel.HandUpBattleListValue.gid);
            // A fire_scene of "0" keeps the current background map.
            if (mBackgroundMove != null && xmlGuaji.fire_scene != "0")
            {
                mBackgroundMove.NewMap = xmlGuaji.fire_scene;
            }

            if (mHandUpModel.HandUpBattleListValue.gid == 661000)
            {
                mLblNextTime.text = "請先挑戰Boss";
                return;
            }
            else
            {
                mLblNextTime.text = "下次遇敵：" + mHandUpModel.HandUpBattleListValue.ctime + "s";
                // Removing before adding keeps only one UpdateTimer registered, however often the
                // list refreshes.
                UpdateManager.GetInstance().RemoveTimerHandler(UpdateTimer);
                if (mHandUpModel.HandUpBattleListValue.ctime > 0)
                {
                    UpdateManager.GetInstance().AddTimerHandler(UpdateTimer, 1.0f, -1);
                }

                // num counts progress toward the next box and is capped at 5. With hgbox 0 and gid
                // 661003 it is 3 + 1 = 4; with hgbox 661009 and gid 661012 it is also 4; a
                // difference above 5 gives 5.
                int num = 0;
                if (mHandUpModel.HandUpBattleListValue.hgbox == 0)
                {
                    num = mHandUpModel.HandUpBattleListValue.gid - 661000 > 5 ? 5 : mHandUpModel.HandUpBattleListValue.gid - 661000 + 1;
                }
                else
                {
                    num = mHandUpModel.HandUpBattleListValue.gid - mHandUpModel.HandUpBattleListValue.hgbox > 5 ? 5 : mHandUpModel.HandUpBattleListValue.gid - mHandUpModel.HandUpBattleListValue.hgbox + 1;
                }

                mLblProgressBar.text = (num > 5 ? 5 : num) + "/5";
                // The bar value is num / 5, so 4 gives 0.8, and OnClickBox sees a full bar only at
                // 5.
                mProgressBar.value = num / 5.0f;

                // Integer division: only a num of 5 gives 1, which lights the box.
                if (num / 5 >= 1)
                {
                    mBtnBox.spriteName = "gold_normal1";
                    mBoxLight.SetActive(true);
                }
                else
                {
                    mBtnBox.spriteName = "gold_normal0";
                    mBoxLight.SetActive(false);
                }
            }

            mLblTitle.text = xmlGuaji.name;
            // Hourly yields above 10000 are shown in units of 10000 with one decimal, so 25000
            // becomes 2.5; exactly 10000 is shown as it is.
            mLblResouceSilverNow.text = xmlGuaji.client_coin_num > 10000 ? (xmlGuaji.client_coin_num / 10000.0f).ToString("#0.0") + "萬/小時" : xmlGuaji.client_coin_num + "/小時";
            mLblResouceExpNow.text = xmlGuaji.client_exp_num > 10000 ? (xmlGuaji.client_exp_num / 10000.0f).ToString("#0.0") + "萬/小時" : xmlGuaji.client_exp_num + "/小時";
            OnCheckCollectStar();
        }

        XmlOpenConditions condition = XmlModel.Get<XmlOpenConditions>(mBtnShopSale.gameObject.name);
        if (GlobalModel.GetUser().level >= condition.open_point)
        {
            // The shop is opened only while its button is hidden; a button that is already visible
            // is left to OnRefreshRedPoint.
            if (!mBtnShopSale.gameObject.activeSelf)
            {
                mNightFairModel = ModelManager.GetModel<NightFairModel>();
                mNightFairModel.AddObserver("Select", OnRefreshRedPoint);
                mNightFairModel.DoOpen();
            }
        }
        else
        {
            mBtnShopSale.gameObject.SetActive(false);
        }


        // Mopup appears from level 41, the mission button from level 12, and seven-day whenever
        // CityModel reports it.
        mBtnMopup.gameObject.SetActive(GlobalModel.GetUser().level >= 41);
        mBtnSevenDay.gameObject.SetActive(mCityModel.IsHasSevenDay);
        mBtnMission.gameObject.SetActive(GlobalModel.GetUser().level >= 12);
        mSubUserInfo.InvalidNow();
    }

    /// <summary>
    /// Ticks once a second while orders refill. It picks between the start-boss label and the
    /// refill timer using the bar value from the previous tick, since the bar is written only at
    /// the end, then writes the time left and the order ratio.
    /// </summary>
    private void UpdateOrderTimer()
    {
        // When refill time is over the timer stops, but the rest of the method still runs once to
        // draw the final state.
        if (GlobalModel.GetUser().order_full_time <= 0)
        {
            UpdateManager.GetInstance().RemoveTimerHandler(UpdateOrderTimer);
            mSprStartBoss.gameObject.SetActive(true);
            mLblOrderTimer.gameObject.SetActive(false);
            mIsFirstSetOrder = true;
        }


        // Below 0.2 the timer shows and the flag drops; once the bar is full the label returns and
        // the flag is set; in between, the flag decides. So a bar climbing back from under 0.2
        // keeps the timer until it is full: 0.1 shows the timer, 0.5 still the timer, 1.0 the
        // label.
        if (mOrderProgressBar.value < 0.2f)
        {
            if (mIsFirstSetOrder)
            {
                mIsFirstSetOrder = false;
            }
            mSprStartBoss.gameObject.SetActive(false);
            mLblOrderTimer.gameObject.SetActive(true);
        }
        else if (mOrderProgressBar.value >= 1.0f)
        {
            mSprStartBoss.gameObject.SetActive(true);
            mLblOrderTimer.gameObject.SetActive(false);
            mIsFirstSetOrder = true;
        }
        else
        {
            if (mIsFirstSetOrder)
            {
                mSprStartBoss.gameObject.SetActive(true);
                mLblOrderTimer.gameObject.SetActive(false);
            }
            else
            {
                mSprStartBoss.gameObject.SetActive(false);
                mLblOrderTimer.gameObject.SetActive(true);
            }
        }



        mLblOrderTimer.text = TimeHelper.GetString(GlobalModel.GetUser().order_full_time);
        // The order ratio is clamped at 1, so 12 of 10 orders shows a full bar.
        mOrderProgressBar.value = (float)GlobalModel.GetUser().orders / GlobalModel.GetUser().orders_max > 1.0f ? 1.0f : (float)GlobalModel.GetUser().orders / GlobalModel.GetUser().orders_max;
    }

    /// <summary>
    /// Reacts to a user update by restarting the order refill timer only while refill time remains,
    /// then draws once at once instead of waiting a second. Ignored until Start has finished.
    /// </summary>
    private void OnUpdateUserTimer(object data)
    {
        if (!mIsInit)
        {
            return;
        }

        UpdateManager.GetInstance().RemoveTimerHandler(UpdateOrderTimer);
        if (GlobalModel.GetUser().order_full_time > 0)
        {
            UpdateManager.GetInstance().AddTimerHandler(UpdateOrderTimer, 1.0f, -1);
        }
        UpdateOrderTimer();
    }

    private void OnUpdateHaspay(object data)
    {
        CheckFirstPay();
    }


    /// <summary>
    /// After a box claim the reward popup is shown and the list is requested again, so the box
    /// progress redraws.
    /// </summary>
    private void OnHandUpGetRewardComplete(object data)
    {
        HandUpGetRewardValue handUpGetRewardValue = data as HandUpGetRewardValue;
        RewardPopup.Show(handUpGetRewardValue.rewardinfo);
        mHandUpModel.DoHandUpBattleList();
    }

    private void OnHandUpQuickBattleComplete(object data)
    {
        HandUpQuickBattleValue handUpQuickBattleValue = data as HandUpQuickBattleValue;
        RewardPopup.Show(handUpQuickBattleValue.rewardinfo, null, "掃蕩獎勵");
    }

    /// <summary>
    /// The time-jump report uses fixed figures except for the stage, which is gid minus 661000.
    /// </summary>
    private void OnHandUpTimeJumpComplete(object data)
    {
        HandUpTimeJumpValue handUpTimeJumpValue = data as HandUpTimeJumpValue;
        string content = string.Format("您加速掛機了 [00ff00]2小時[-] \n在 [00ff00]第{0}關[-] 完成 [00ff00]120[-] 次事件，其中 [00ff00]12[-] 次為特殊事件", mHandUpModel.HandUpBattleListValue.gid - 661000);
        HangUpFastRewardPopup.Show(handUpTimeJumpValue.rewardVO, null, content, "快速掛機報告");
    }

    /// <summary>
    /// Undoes ShowBattle's presentation: the resource panel tween plays in reverse, the
    /// next-encounter label returns, and the hero and background resume moving.
    /// </summary>
    private void OnBattleFinish(object data)
    {
        mGoNextTime.gameObject.SetActive(true);
        TweenPosition tweenPosition = mGoResource.GetComponent<TweenPosition>();
        tweenPosition.enabled = true;

        tweenPosition.PlayReverse();
        mHandUpHeroJumpController.gameObject.SetActive(true);
        mHandUpHeroJumpController.StartWalk();

        mBackgroundMove.StartMove();
    }

    private void OnHandUpBattleAuto(object data)
    {
    }

    private void StopWarning()
    {
    }

    /// <summary>
    /// The shop button stays visible only while the model's Time is non-zero; its red dot and
    /// number show the fnum count.
    /// </summary>
    private void OnRefreshRedPoint(object data)
    {
        mBtnShopSale.gameObject.SetActive(mNightFairModel.Time != 0);
        OpenGuaJiShopValue value = data as OpenGuaJiShopValue;
        UnityHelper.GetObject(mBtnShopSale, "Red").SetActive(value.fnum > 0);
        UnityHelper.GetLabel(mBtnShopSale, "Red/Label").text = value.fnum.ToString();
    }

    /// <summary>
    /// Only redraws from ctime and never changes it; it removes itself once ctime is zero or below.
    /// </summary>
    private void UpdateTimer()
    {
        mLblNextTime.text = "下次遇敵：" + mHandUpModel.HandUpBattleListValue.ctime + "s";

        if (mHandUpModel.HandUpBattleListValue.ctime <= 0)
        {
            UpdateManager.GetInstance().RemoveTimerHandler(UpdateTimer);
        }
    }

    /// <summary>
    /// Public entry that starts the embedded battle view. The request is recorded first, so a call
    /// made before Start is replayed there; the view is built only when the screen is initialized
    /// and active.
    /// </summary>
    public void ShowBattle()
    {
        mIsShowBattle = true;

        if (mIsInit && gameObject.activeSelf)
        {
            mHandUpHeroJumpController.StopWalk();

            mBackgroundMove.StopMove();


            GameObject goPrefab = AssetManager.LoadAtModule("HandUpBattleView", "HandUp");
            GameObject goHandUpBattle = Instantiate(goPrefab) as GameObject;
            goHandUpBattle.transform.parent = gameObject.transform;
            goHandUpBattle.transform.localScale = Vector3.one;
            // Placed 553 units below this screen's origin and given Handler, so its drop events
            // feed the top counters.
            goHandUpBattle.transform.localPosition = new Vector3(0, -553);
            mHandUpBattleController = goHandUpBattle.GetComponent<HandUpBattleController>();
            mHandUpBattleController.BattleStart();
            mHandUpBattleController.Handler = Handler;

            // Plays the resource panel tween forward; OnBattleFinish plays it back.
            TweenPosition tweenPosition = mGoResource.GetComponent<TweenPosition>();
            tweenPosition.enabled = true;
            tweenPosition.PlayForward();
            mGoNextTime.gameObject.SetActive(false);
            mHandUpHeroJumpController.gameObject.SetActive(false);
        }
    }

    private void OnClickCollectStar()
    {
        AudioManager.GetInstance().PlaySound("icon_button");
        CollectStarHandler();
    }

    /// <summary>
    /// Creates the collect-star view once and reuses it, refreshing its Data from the dungeon model
    /// on every open.
    /// </summary>
    private void CollectStarHandler(GameObject go = null)
    {
        Logger.Log("進入集星獎勵介面！");
        if (collectStarGO == null)
        {
            GameObject Prefab = AssetManager.LoadAtModule("DungeonCollectStar", "Dungeon");
            collectStarGO = Instantiate(Prefab) as GameObject;
            collectStarGO.transform.parent = transform;
            collectStarGO.transform.localScale = Vector3.one;
            // Offset downward by half the real screen height.
            collectStarGO.transform.localPosition = new Vector3(0, -Config.RealHeight / 2f, 0);
        }

        DungeonCollectStar collectStar = collectStarGO.GetComponent<DungeonCollectStar>();
        collectStar.Data = mDungeonModel.mCollectStarData;
    }

    /// <summary>
    /// Battle-view callback. Only the name "Dorpout", spelled exactly so, is handled; its type
    /// picks the counter, and any type other than spoils or exp goes to silver.
    /// </summary>
    private void Handler(string name, object data)
    {
        if (name == "Dorpout")
        {
            BattleDropoutValue handUpBattleFighterOutValue = data as BattleDropoutValue;
            if (handUpBattleFighterOutValue.type == "spoils")
            {
                mSpoils += handUpBattleFighterOutValue.value;
                mLblSpoils.text = mSpoils.ToString();
            }
            else if (handUpBattleFighterOutValue.type == "exp")
            {
                mExp += handUpBattleFighterOutValue.value;
                mLblExp.text = mExp.ToString();
            }
            else
            {
                mSilver += handUpBattleFighterOutValue.value;
                mLblSilver.text = mSilver.ToString();
            }
        }
    }

    /// <summary>
    /// Listens to BattleModel's BattleFinish, which is separate from HandUpModel's event handled by
    /// OnBattleFinish. A pending countdown is cleared first, so repeated results cannot stack
    /// timers.
    /// </summary>
    private void OnNormalBattleFinish(object data)
    {
        UpdateManager.GetInstance().RemoveTimerHandler(UpdateAutoTimer);
        if (mBattleModel.IsWin)
        {
            if (mHandUpModel.IsAutoChallenge && mBattleModel.IsWin)
            {
                // Two ticks of UpdateAutoTimer take the count from 2 to 1 to 0, and then the next
                // boss battle starts.
                mCountDown = 2;
                mLblCountDown.text = mCountDown.ToString();
                UpdateManager.GetInstance().AddTimerHandler(UpdateAutoTimer, 1.0f, -1);
            }
        }
        else
        {
            // A loss ends auto-challenge and clears its check mark and countdown.
            mHandUpModel.IsAutoChallenge = false;
            mSprCheck.gameObject.SetActive(false);
            mLblCountDown.text = string.Empty;
        }
    }

    private void OnShowCityActive(object data)
    {
        // Hero walking and background scrolling resume only while no idle battle is in progress.
        if (!mHandUpModel.IsInBattle)
        {
            mHandUpHeroJumpController.StartWalk();
            mBackgroundMove.StartMove();
        }
    }

    private void OnHideCityActive(object data)
    {
        mHandUpHeroJumpController.StopWalk();
        mBackgroundMove.StopMove();
    }

    /// <summary>
    /// Runs once a second; at zero or below it removes itself before requesting the battle, so one
    /// countdown yields one battle.
    /// </summary>
    private void UpdateAutoTimer()
    {
        mCountDown--;
        mLblCountDown.text = mCountDown.ToString();
        if (mCountDown <= 0)
        {
            UpdateManager.GetInstance().RemoveTimerHandler(UpdateAutoTimer);
            mHandUpModel.DoHandUpBossBattle();
        }
    }

    /// <summary>
    /// Public equivalent of turning auto off in OnClickAuto.
    /// </summary>
    public void StopAuto()
    {
        mHandUpModel.IsAutoChallenge = false;
        mSprCheck.gameObject.SetActive(false);
        UpdateManager.GetInstance().RemoveTimerHandler(UpdateAutoTimer);
        mLblCountDown.text = string.Empty;
    }

    private void OnShowGuideArrow(object data = null)
    {
        if (mGuideArrow == null)
        {
            // The arrow is attached under the bottom bar at its local origin.
            GameObject goBottom = UnityHelper.GetObject(transform, "Foreground/Bottom");
            GameObject goPrefab = LoadAtModule("GuideArrow", "Guide");
            mGuideArrow = NGUITools.AddChild(goBottom, goPrefab);
            mGuideArrow.transform.localPosition = Vector3.zero;
        }
    }

    private void OnHideGuideArrow()
    {
        if (mGuideArrow != null)
        {
            Destroy(mGuideArrow);
        }
    }

    /// <summary>
    /// Without VIP display only the first-gift button is hidden. With haspay equal to 1 the hero
    /// activity button replaces first gift; otherwise hero activity is hidden and first gift keeps
    /// its current state.
    /// </summary>
    private void CheckFirstPay()
    {
        if (Config.IsShowVip == false)
        {
            mBtnFirstGift.gameObject.SetActive(false);
            return;
        }
        if (mGlobalModel.User.haspay == 1)
        {
            mBtnHeroActivity.gameObject.SetActive(true);
            mBtnFirstGift.gameObject.SetActive(false);
        }
        else
        {
            mBtnHeroActivity.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Shows the collect-star button from level 9, then marks it with a highlight and red dot when
    /// the current star count reaches the next reward's star_need. Runs after each battle-list
    /// refresh and on GetCollectStarSuccess.
    /// </summary>
    private void OnCheckCollectStar(object data = null)
    {
        mBtnCollectStar.gameObject.SetActive(GlobalModel.GetUser().level >= 9);
        if (mHandUpModel.HandUpBattleListValue != null)
        {
            if (mDungeonModel.mCollectStarData != null)
            {
                // The config row is keyed by starGetRewardStateAndId from the dungeon data.
                XmlCollectStar collectStar = XmlModel.Get<XmlCollectStar>(mDungeonModel.mCollectStarData.starGetRewardStateAndId);
                if (collectStar != null)
                {
                    int curStarCount = mHandUpModel.GetCurStarCount();
                    UnityHelper.GetObject(mBtnCollectStar, "Sprite").SetActive(curStarCount >= collectStar.star_need);
                    SetRedpot(mBtnCollectStar.gameObject, curStarCount >= collectStar.star_need);
                }
                else //全部领完了
                {
                    mBtnCollectStar.gameObject.SetActive(false);
                }
            }
            else
            {
                // Without collect-star data the highlight and red dot are cleared.
                UnityHelper.GetObject(mBtnCollectStar, "Sprite").SetActive(false);
                SetRedpot(mBtnCollectStar.gameObject, false);
            }


        }
    }

    private void OnCheckActivityRedDot(object data)
    {
        // The dungeon button's red dot follows the dungeon model's activity check on each
        // ActivityDungeonResult.
        bool isHas = mDungeonModel.CheckActivityDungeonRed();
        SetRedpot(mBtnDungeon.gameObject, isHas);
    }

    private void SetRedpot(GameObject go, bool isRed)
    {
        // Every button passed here needs a child named "Red".
        UnityHelper.GetObject(go, "Red").SetActive(isRed);
    }

    private void OnUpdateFlag(object data)
    {
        CityNavigationValue value = data as CityNavigationValue;
        // Each name is checked separately; names other than these three are ignored.
        if (value.name == "SevenDay")
        {
            SetRedpot(mBtnSevenDay.gameObject, value.value);
        }
        if (value.name == "BecomeStrong")
        {
            SetRedpot(mBtnMission.gameObject, value.value);
        }
        //节日活动红点
        if (value.name == "FestivalActivity")
        {
            SetRedpot(mBtnHandupFestivalActivity.gameObject, value.value);
        }
    }

    private void OnClickInvite()
    {
        // Creates the invite popup under the city module once; later clicks do nothing while it
        // exists.
        if (mInvitePopup == null)
        {
            GameObject goPrefab = LoadAtModule("CityInvitePopup", "City");
            mInvitePopup = NGUITools.AddChild(ModuleManager.City, goPrefab);
        }
    }

    private void OnShowInvite(object data)
    {
        // The button returns only if no invite popup has been created.
        if (mInvitePopup == null)
        {
            mInviteButton.gameObject.SetActive(true);
        }
    }

    private void OnHideInvite(object data)
    {
        mInviteButton.gameObject.SetActive(false);
    }

    private void OnUpdateVisible(object data)
    {
        // Only FestivalActivity visibility is handled; other names are ignored.
        CityNavigationValue value = data as CityNavigationValue;
        //节日活动是否显示
        if (value.name == "FestivalActivity")
        {
            mBtnHandupFestivalActivity.gameObject.SetActive(value.value);
        }
    }

}
