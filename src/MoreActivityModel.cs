/*
 * Keeps the client's list of activity buttons and updates it from the server's reply on activity
 * state. The constructor builds the fixed button list and registers a handler for message 24/12,
 * the same pair DoAwesomeActivityActive sends. The handler matches each reported activity against
 * the list and the hero-show table, and updates each matched button's status and icon. It then
 * stores the raw reply in GlobalModel, sets the city red-point flags and notifies observers with
 * the buttons to display. Button objects are edited in place, so every holder of a reference sees
 * the new values. mFlag makes the first successful reply behave differently from later ones.
 */
using System.Collections.Generic;
using UnityEngine;

public class MoreActivityModel : Model
{
    /// <summary>
    /// Shared socket manager instance; it both sends the 24/12 message and delivers its reply to
    /// the handler registered in the constructor.
    /// </summary>
    private SocketManager mSocketManager;
	/// <summary>
	/// Fixed list built by InitModel. Every id in it is unique, but module names and icons repeat,
	/// so the id is the only key that tells entries apart; the reply handler rewrites status and
	/// activityIcon on these objects in place.
	/// </summary>
	private List<MoreActivityBtnValue> mActivitylist;
    /// <summary>
    /// 0 until the first successful reply has been handled, then 1 for the life of the model. While
    /// it is 0, every matched button is first given status 1, so it shows a red dot unless a later
    /// step in the handler overwrites that status.
    /// </summary>
    private int mFlag;
	public int selectID = -1;
	public string defaultModule;
    /// <summary>
    /// Registers the reply handler, resets mFlag and builds the list. Nothing here contacts the
    /// server, so buttons keep their initial values until DoAwesomeActivityActive is called and its
    /// reply is handled.
    /// </summary>
    public MoreActivityModel()
    {
        mSocketManager = SocketManager.GetInstance();
        // Replies to 24/12 come back to AwesomeActivityActiveCallback, the pair
        // DoAwesomeActivityActive pushes.
        mSocketManager.RegisterCallback(24,
		12, AwesomeActivityActiveCallback, true);
        mFlag = 0;
        InitModel();
    }

    /// <summary>
    /// On result 1, rebuilds the active list, stores it in GlobalModel, walks it against the button
    /// list, sets red-point flags in CityModel and sends the filtered buttons to observers. Any
    /// other result only shows the server's message, leaving every piece of state unchanged, mFlag
    /// included.
    /// </summary>
    private void AwesomeActivityActiveCallback(ASObject response, ASObject request)
    {
        ActionResult actionResult = ObjectHelper.Get<ActionResult>(response["actionResult"]);
        if (actionResult.result == 1)
        {
            List<MoreActivityActiveValue> activeList = new List<MoreActivityActiveValue> ();
            // Fills activeList from the reply's active array. This list becomes
            // GlobalModel.ActivityCollect, replacing what the previous reply stored, and the
            // month-card scan below reads it back from there.
            ObjectHelper.SetValue(activeList,response["active"]);
            GlobalModel globalModel = ModelManager.GetModel<GlobalModel>();
            globalModel.ActivityCollect = activeList;
            // Buttons to display, collected in the order of the server's active list, not in the
            // order of the button list.
            ListCollection newData = new ListCollection();
            //小紅點
            bool redPointFlag = false;
            // The request's show value decides which hero-show rows count and which city flag is
            // set; an empty string updates MoreActivity. A null value does not equal string.Empty,
            // so it takes the HeroShowActivity branch.
            string show = (string)request["show"];
            // For each reported activity, find the button with the same id and a hero-show row
            // that links them. A button with no such row is skipped: its status and icon keep
            // their old values and it is not added to newData, even if the server reports it
            // active.
            for (int i = 0; i < activeList.Count; i++)
            {
                for (int j = 0; j < mActivitylist.Count; j++)
                {
                    // The full hero-show table is read again for each button. A row matches when
                    // its huodongid equals the activity's seri, its realid equals the activity's
                    // id, and its show equals the request's show.
                    List<XmlHuodongHeroShow> xmlHeroShow = XmlModel.GetAll<XmlHuodongHeroShow>();
                    for(int k = 0; k < xmlHeroShow.Count; k++)
                    {
                        if(mActivitylist[j].id == activeList[i].id && xmlHeroShow[k].huodongid == activeList[i].seri &&
                           xmlHeroShow[k].show == show && xmlHeroShow[k].realid == activeList[i].id)
                        {
                            // The status steps below run in order, and each can overwrite the one
                            // before. First reply, active 2, redpoint row with login_red 1: status
                            // stays 1 and the dot shows. With login_red 0, status becomes 2 and
                            // the dot is hidden. On later replies, active 2 with login_red 1
                            // leaves the previous status untouched.
                            if (mFlag == 0)
                            {
                                mActivitylist[j].status = 1;
                            }
                            // A redpoint row with login_red 0 makes status follow the server's
                            // active value exactly, cancelling the first-reply default. With no
                            // row, or login_red not 0, status changes after this point only when
                            // active is 1.
                            XmlRedpoint xmlRed = XmlModel.Get<XmlRedpoint>(activeList[i].id);
                            if (xmlRed != null)
                            {
                                if (xmlRed.login_red == 0)
                                {
                                    mActivitylist[j].status = activeList[i].active;
                                }
                            }
                            // Active 1 sets status 1 for a matched button whatever the redpoint
                            // row says.
                            if (activeList[i].active == 1)
                            {
                                mActivitylist[j].status = activeList[i].active;
                            }
                            // Any nonzero active value makes the button visible. Active 0 leaves
                            // it out of this reply's list but does not clear its status. If the
                            // server lists the same id twice, the button is added twice.
                            if (activeList[i].active != 0)
                            {
                                newData.Add(mActivitylist[j]);
                            }
                            // The city red point turns on if at least one matched activity has
                            // active 1. A reply in which no matched entry has active 1 turns it
                            // off.
                            if (activeList[i].active == 1)
                            {
                                redPointFlag = true;
                            }
                            // A positive ctype swaps in an icon chosen by the server, e.g. ctype 7
                            // gives 7_Icon. The change stays on the shared object; a later reply
                            // with ctype 0 does not restore the original icon.
                            if(activeList[i].ctype > 0)
                            {
		                        mActivitylist[j].activityIcon = BtnValueName(activeList[i].ctype);
		                    }
                            // Ends only the scan of hero-show rows for this button. Because button
                            // ids are unique, no other button in the outer loop can match this
                            // activity.
                            break;
                        }
                    }
                }
            }
            // Set only after a successful reply has been fully processed. After a failed reply,
            // the next successful one still applies the first-reply default.
            if (mFlag == 0)
            {
                mFlag = 1;
            }
            CityModel cityModel = ModelManager.GetModel<CityModel>();
            // The red-point result goes to one of two city flags, chosen by whether show is empty.
            if (show == string.Empty)
            {
                cityModel.UpdateFlag("MoreActivity", redPointFlag, 0);
            }
            else
            {
                cityModel.UpdateFlag("HeroShowActivity", redPointFlag, 0);
            }
            // The month-card flag is computed from the raw server list, so it depends neither on
            // the hero-show table nor on show. 18 is the id of the MonthCard button in InitModel;
            // the SpecialMonthCard entry (5101) is not checked.
            bool monthCard = false;
            for(int i = 0; i < globalModel.ActivityCollect.Count; i++)
            {
                if (globalModel.ActivityCollect[i].id == 18 && globalModel.ActivityCollect[i].active == 1)
                {
                    monthCard = true;
                    break;
                }
            }
            cityModel.UpdateFlag("MonthCard", monthCard, 0);
            // Observers receive only matched buttons with a nonzero active value. The collection
            // is empty when nothing matched.
            NotifyAnObserver("Init_more_activity_succ", newData);
        }
        else
        {
            // Failure path: only an alert with the server's message. GlobalModel, the CityModel
            // flags and button states keep their previous values, and no observer is notified.
            Alert.Show(actionResult.msg, string.Empty, 1u, null, null);
        }
    }

	/**
	 *获取活动通过活动模块名字
	 */
	public MoreActivityBtnValue GetActivityData(string module)
	{
        if (mActivitylist == null)
        {
            return null;
        }

		// Returns the first entry whose moduleName matches, so for shared modules the earliest
		// entry in InitModel order wins: AccPay returns the id 4 entry and RechargeRelax the id 6
		// entry. An unknown name returns null. The returned object is the one held in the list, so
		// editing it changes the list.
		for (int i = 0; i < mActivitylist.Count; i++)
		{
			var item = mActivitylist[i];
            if (item.moduleName == module)
			{
                return item;
			}
		}

		return null;
	}

    /// <summary>
    /// Sends message 24/12 with the caller's arguments; the result arrives later through
    /// AwesomeActivityActiveCallback. That handler casts request["show"] to a string and uses it to
    /// pick hero-show rows and the city flag.
    /// </summary>
    public void DoAwesomeActivityActive(ASObject args)
    {
        mSocketManager.PushMessage(24, 12, args);
    }

    private void InitModel()
    {
        // Creates a new list on each call, so any status or icon changes made by earlier replies
        // are discarded.
        mActivitylist = new List<MoreActivityBtnValue>();

		// Each entry gets a display name, the module it opens, a default sprite name and the id
		// the server reports. The handler matches only on id, so list order affects only
		// GetActivityData and the order of the handler's inner loop.
		var moreActivity = new MoreActivityBtnValue();
		moreActivity.activityName = "吃果果";
		moreActivity.moduleName = "EatFruit";
		moreActivity.activityIcon = "Eat_fruit_Icon";
        moreActivity.id = 1;
        mActivitylist.Add(moreActivity);

        moreActivity = new MoreActivityBtnValue();
        moreActivity.activityName = "首儲";
        moreActivity.moduleName = "FirstCharge";
        moreActivity.activityIcon = "FirstChargeIcon";
        moreActivity.id = 2;
        mActivitylist.Add(moreActivity);

        moreActivity = new MoreActivityBtnValue();
        moreActivity.activityName = "成長計劃";
        moreActivity.moduleName = "GrowthProject";
        moreActivity.activityIcon = "Growth_Plan_Icon";
        moreActivity.id = 3;
        mActivitylist.Add(moreActivity);

        moreActivity = new MoreActivityBtnValue();
        moreActivity.activityName = "儲值反饋";
        moreActivity.moduleName = "AccPay";
        moreActivity.activityIcon = "Acc_Pay_Icon";
        moreActivity.id = 4;
        mActivitylist.Add(moreActivity);

        // Ids 39 to 42 copy the id 4 entry except for the id, so whichever of these the server
        // reports, a button with the same look and module is found.
        moreActivity = new MoreActivityBtnValue();
        moreActivity.activityName = "儲值反饋";
        moreActivity.moduleName = "AccPay";
        moreActivity.activityIcon = "Acc_Pay_Icon";
        moreActivity.id = 39;
        mActivitylist.Add(moreActivity);

        moreActivity = new MoreActivityBtnValue();
        moreActivity.activityName = "儲值反饋";
        moreActivity.moduleName = "AccPay";
        moreActivity.activityIcon = "Acc_Pay_Icon";
        moreActivity.id = 40;
        mActivitylist.Add(moreActivity);

        moreActivity = new MoreActivityBtnValue();
        moreActivity.activityName = "儲值反饋";
        moreActivity.moduleName = "AccPay";
        moreActivity.activityIcon = "Acc_Pay_Icon";
        moreActivity.id = 41;
        mActivitylist.Add(moreActivity);

        moreActivity = new MoreActivityBtnValue();
        moreActivity.activityName = "儲值反饋";
        moreActivity.moduleName = "AccPay";
        moreActivity.activityIcon = "Acc_Pay_Icon";
        moreActivity.id = 42;
        mActivitylist.Add(moreActivity);

        // Ids 64 to 68 use the same AccPay module under a different name and icon.
        // GetActivityData("AccPay") never returns them because id 4 comes first.
        moreActivity = new MoreActivityBtnValue();
        moreActivity.activityName = "累儲有獎";
        moreActivity.moduleName = "AccPay";
        moreActivity.activityIcon = "tiredCharge_icon";
        moreActivity.id = 64;
        mActivitylist.Add(moreActivity);

        moreActivity = new MoreActivityBtnValue();
        moreActivity.activityName = "累儲有獎";
        moreActivity.moduleName = "AccPay";
        moreActivity.activityIcon = "tiredCharge_icon";
        moreActivity.id = 65;
        mActivitylist.Add(moreActivity);

        moreActivity = new MoreActivityBtnValue();
        moreActivity.activityName = "累儲有獎";
        moreActivity.moduleName = "AccPay";
        moreActivity.activityIcon = "tiredCharge_icon";
        moreActivity.id = 66;
        mActivitylist.Add(moreActivity);

        moreActivity = new MoreActivityBtnValue();
        moreActivity.activityName = "累儲有獎";
        moreActivity.moduleName = "AccPay";
        moreActivity.activityIcon = "tiredCharge_icon";
        moreActivity.id = 67;
        mActivitylist.Add(moreActivity);

        moreActivity = new MoreActivityBtnValue();
        moreActivity.activityName = "累儲有獎";
        moreActivity.moduleName = "AccPay";
        moreActivity.activityIcon = "tiredCharge_icon";
        moreActivity.id = 68;
        mActivitylist.Add(moreActivity);

        moreActivity = new MoreActivityBtnValue();
        moreActivity.activityName = "消費返利";
        moreActivity.moduleName = "AccConsume";
        moreActivity.activityIcon = "Acc_Consume_Icon";
        moreActivity.id = 5;
        mActivitylist.Add(moreActivity);

        moreActivity = new MoreActivityBtnValue();
        moreActivity.activityName = "儲值放送";
        moreActivity.moduleName = "RechargeRelax";
        moreActivity.activityIcon = "Recharge_Relax_Icon";
        moreActivity.id = 6;
        mActivitylist.Add(moreActivity);

        // Ids 43 to 46 copy the id 6 RechargeRelax entry except for the id.
        moreActivity = new MoreActivityBtnValue();
        moreActivity.activityName = "儲值放送";
        moreActivity.moduleName = "RechargeRelax";
        moreActivity.activityIcon = "Recharge_Relax_Icon";
        moreActivity.id = 43;
        mActivitylist.Add(moreActivity);

        moreActivity = new MoreActivityBtnValue();
        moreActivity.activityName = "儲值放送";
        moreActivity.moduleName = "RechargeRelax";
        moreActivity.activityIcon = "Recharge_Relax_Icon";
        moreActivity.id = 44;
        mActivitylist.Add(moreActivity);

        moreActivity = new MoreActivityBtnValue();
        moreActivity.activityName = "儲值放送";
        moreActivity.moduleName = "RechargeRelax";
        moreActivity.activityIcon = "Recharge_Relax_Icon";
        moreActivity.id = 45;
        mActivitylist.Add(moreActivity);

        moreActivity = new MoreActivityBtnValue();
        moreActivity.activityName = "儲值放送";
        moreActivity.moduleName = "RechargeRelax";
        moreActivity.activityIcon = "Recharge_Relax_Icon";
        moreActivity.id = 46;
        mActivitylist.Add(moreActivity);

        // Ids 74 to 78 also open RechargeRelax but have their own name and icon.
        moreActivity = new MoreActivityBtnValue();
        moreActivity.activityName = "日儲豪禮";
        moreActivity.moduleName = "RechargeRelax";
        moreActivity.activityIcon = "dayCeremony_icon";
        moreActivity.id = 74;
        mActivitylist.Add(moreActivity);

        moreActivity = new MoreActivityBtnValue();
        moreActivity.activityName = "日儲豪禮";
        moreActivity.moduleName = "RechargeRelax";
        moreActivity.activityIcon = "dayCeremony_icon";
        moreActivity.id = 75;
        mActivitylist.Add(moreActivity);

        moreActivity = new MoreActivityBtnValue();
        moreActivity.activityName = "日儲豪禮";
        moreActivity.moduleName = "RechargeRelax";
        moreActivity.activityIcon = "dayCeremony_icon";
        moreActivity.id = 76;
        mActivitylist.Add(moreActivity);

        moreActivity = new MoreActivityBtnValue();
        moreActivity.activityName = "日儲豪禮";
        moreActivity.moduleName = "RechargeRelax";
        moreActivity.activityIcon = "dayCeremony_icon";
        moreActivity.id = 77;
        mActivitylist.Add(moreActivity);

        moreActivity = new MoreActivityBtnValue();
        moreActivity.activityName = "日儲豪禮";
        moreActivity.moduleName = "RechargeRelax";
        moreActivity.activityIcon = "dayCeremony_icon";
        moreActivity.id = 78;
        mActivitylist.Add(moreActivity);

        moreActivity = new MoreActivityBtnValue();
        moreActivity.activityName = "招財進寶";
        moreActivity.moduleName = "Wishing";
        moreActivity.activityIcon = "Wishing_Icon";
        moreActivity.id = 9;
        mActivitylist.Add(moreActivity);

        // Ids 59 to 62 copy the id 9 Wishing entry except for the id.
        moreActivity = new MoreActivityBtnValue();
        moreActivity.activityName = "招財進寶";
        moreActivity.moduleName = "Wishing";
        moreActivity.activityIcon = "Wishing_Icon";
        moreActivity.id = 59;
        mActivitylist.Add(moreActivity);

        moreActivity = new MoreActivityBtnValue();
        moreActivity.activityName = "招財進寶";
        moreActivity.moduleName = "Wishing";
        moreActivity.activityIcon = "Wishing_Icon";
        moreActivity.id = 60;
        mActivitylist.Add(moreActivity);

        moreActivity = new MoreActivityBtnValue();
        moreActivity.activityName = "招財進寶";
        moreActivity.moduleName = "Wishing";
        moreActivity.activityIcon = "Wishing_Icon";
        moreActivity.id = 61;
        mActivitylist.Add(moreActivity);

        moreActivity = new MoreActivityBtnValue();
        moreActivity.activityName = "招財進寶";
        moreActivity.moduleName = "Wishing";
        moreActivity.activityIcon = "Wishing_Icon";
        moreActivity.id = 62;
        mActivitylist.Add(moreActivity);

        moreActivity = new MoreActivityBtnValue();
        moreActivity.activityName = "限時神將";
        moreActivity.moduleName = "LimitHero";
        moreActivity.activityIcon = "LimitHeroIcon";
        moreActivity.id = 8;
        mActivitylist.Add(moreActivity);

        // The month-card scan in the reply handler looks for this id.
        moreActivity = new MoreActivityBtnValue();
        moreActivity.activityName = "月卡";
        moreActivity.moduleName = "MonthCard";
        moreActivity.activityIcon = "MonthCard_Icon";
        moreActivity.id = 18;
        mActivitylist.Add(moreActivity);

        moreActivity = new MoreActivityBtnValue();
        moreActivity.activityName = "VIP福利";
        moreActivity.moduleName = "VipWelfare";
        moreActivity.activityIcon = "VIP_Welfare_Icon";
        moreActivity.id = 19;
        mActivitylist.Add(moreActivity);

        // The WelfareActivity entries from here through id 21 share one module but each has its
        // own name and icon. The icon is what tells them apart on screen.
        moreActivity = new MoreActivityBtnValue();
        moreActivity.activityName = "蟠桃園限時雙倍獎勵";
        moreActivity.moduleName = "WelfareActivity";
        moreActivity.activityIcon = "peach_x2";
        moreActivity.id = 10;
        mActivitylist.Add(moreActivity);

        moreActivity = new MoreActivityBtnValue();
        moreActivity.activityName = "競技場雙倍獎勵";
        moreActivity.moduleName = "WelfareActivity";
        moreActivity.activityIcon = "arena_x2";
        moreActivity.id = 11;
        mActivitylist.Add(moreActivity);

        moreActivity = new MoreActivityBtnValue();
        moreActivity.activityName = "經驗寶物雙倍挑戰次數";
        moreActivity.moduleName = "WelfareActivity";
        moreActivity.activityIcon = "treasure_exp_x2";
        moreActivity.id = 12;
        mActivitylist.Add(moreActivity);

        moreActivity = new MoreActivityBtnValue();
        moreActivity.activityName = "最新活動";
        moreActivity.moduleName = "WelfareActivity";
        moreActivity.activityIcon = "new";
        moreActivity.id = 13;
        mActivitylist.Add(moreActivity);

        moreActivity = new MoreActivityBtnValue();
        moreActivity.activityName = "鎖妖塔通關獎勵";
        moreActivity.moduleName = "WelfareActivity";
        moreActivity.activityIcon = "tower_x2";
        moreActivity.id = 14;
        mActivitylist.Add(moreActivity);

        moreActivity = new MoreActivityBtnValue();
        moreActivity.activityName = "經驗人蔘雙倍挑戰次數";
        moreActivity.moduleName = "WelfareActivity";
        moreActivity.activityIcon = "hero_exp_x2";
        moreActivity.id = 20;
        mActivitylist.Add(moreActivity);

        moreActivity = new MoreActivityBtnValue();
        moreActivity.activityName = "財神挑戰次數翻倍";
        moreActivity.moduleName = "WelfareActivity";
        moreActivity.activityIcon = "money_x2";
        moreActivity.id = 21;
        mActivitylist.Add(moreActivity);

        // The sprites 2_Icon and 1_Icon follow the pattern BtnValueName builds, so a reply with
        // ctype 2 or 1 gives any matched button one of these icons.
        moreActivity = new MoreActivityBtnValue();
        moreActivity.activityName = "抽將有禮";
        moreActivity.moduleName = "HeroPresents";
        moreActivity.activityIcon = "2_Icon";
        moreActivity.id = 15;
        mActivitylist.Add(moreActivity);

        moreActivity = new MoreActivityBtnValue();
        moreActivity.activityName = "開箱有禮";
        moreActivity.moduleName = "BoxPresents";
        moreActivity.activityIcon = "1_Icon";
        moreActivity.id = 16;
        mActivitylist.Add(moreActivity);

        moreActivity = new MoreActivityBtnValue();
        moreActivity.activityName = "豪華抽獎";
        moreActivity.moduleName = "LuxuryDraw";
        moreActivity.activityIcon = "LuxuryDraw_Icon";
        moreActivity.id = 22;
        mActivitylist.Add(moreActivity);

        // Ids 47 to 50 copy the id 22 LuxuryDraw entry except for the id.
        moreActivity = new MoreActivityBtnValue();
        moreActivity.activityName = "豪華抽獎";
        moreActivity.moduleName = "LuxuryDraw";
        moreActivity.activityIcon = "LuxuryDraw_Icon";
        moreActivity.id = 47;
        mActivitylist.Add(moreActivity);

        moreActivity = new MoreActivityBtnValue();
        moreActivity.activityName = "豪華抽獎";
        moreActivity.moduleName = "LuxuryDraw";
        moreActivity.activityIcon = "LuxuryDraw_Icon";
        moreActivity.id = 48;
        mActivitylist.Add(moreActivity);

        moreActivity = new MoreActivityBtnValue();
        moreActivity.activityName = "豪華抽獎";
        moreActivity.moduleName = "LuxuryDraw";
        moreActivity.activityIcon = "LuxuryDraw_Icon";
        moreActivity.id = 49;
        mActivitylist.Add(moreActivity);

        moreActivity = new MoreActivityBtnValue();
        moreActivity.activityName = "豪華抽獎";
        moreActivity.moduleName = "LuxuryDraw";
        moreActivity.activityIcon = "LuxuryDraw_Icon";
        moreActivity.id = 50;
        mActivitylist.Add(moreActivity);

        moreActivity = new MoreActivityBtnValue();
        moreActivity.activityName = "有福同享";
        moreActivity.moduleName = "ShareBliss";
        moreActivity.activityIcon = "share_bliss_Icon";
        moreActivity.id = 25;
        mActivitylist.Add(moreActivity);

        moreActivity = new MoreActivityBtnValue();
        moreActivity.activityName = "幸運轉盤";
        moreActivity.moduleName = "LuckyPlate";
        moreActivity.activityIcon = "zhuanpan_Icon";
        moreActivity.id = 24;
        mActivitylist.Add(moreActivity);

        // Ids 51 to 54 copy the id 24 LuckyPlate entry except for the id.
        moreActivity = new MoreActivityBtnValue();
        moreActivity.activityName = "幸運轉盤";
        moreActivity.moduleName = "LuckyPlate";
        moreActivity.activityIcon = "zhuanpan_Icon";
        moreActivity.id = 51;
        mActivitylist.Add(moreActivity);

        moreActivity = new MoreActivityBtnValue();
        moreActivity.activityName = "幸運轉盤";
        moreActivity.moduleName = "LuckyPlate";
        moreActivity.activityIcon = "zhuanpan_Icon";
        moreActivity.id = 52;
        mActivitylist.Add(moreActivity);

        moreActivity = new MoreActivityBtnValue();
        moreActivity.activityName = "幸運轉盤";
        moreActivity.moduleName = "LuckyPlate";
        moreActivity.activityIcon = "zhuanpan_Icon";
        moreActivity.id = 53;
        mActivitylist.Add(moreActivity);

        moreActivity = new MoreActivityBtnValue();
        moreActivity.activityName = "幸運轉盤";
        moreActivity.moduleName = "LuckyPlate";
        moreActivity.activityIcon = "zhuanpan_Icon";
        moreActivity.id = 54;
        mActivitylist.Add(moreActivity);

        // Sign and the three CommonActivity entries below all start with the lianxu_Icon sprite;
        // only the names and modules tell them apart.
        moreActivity = new MoreActivityBtnValue();
        moreActivity.activityName = "簽到";
        moreActivity.moduleName = "Sign";
        moreActivity.activityIcon = "lianxu_Icon";
        moreActivity.id = 30;
        mActivitylist.Add(moreActivity);

        moreActivity = new MoreActivityBtnValue();
        moreActivity.activityName = "通用活動1";
        moreActivity.moduleName = "CommonActivity";
        moreActivity.activityIcon = "lianxu_Icon";
        moreActivity.id = 26;
        mActivitylist.Add(moreActivity);

        moreActivity = new MoreActivityBtnValue();
        moreActivity.activityName = "通用活動2";
        moreActivity.moduleName = "CommonActivity";
        moreActivity.activityIcon = "lianxu_Icon";
        moreActivity.id = 27;
        mActivitylist.Add(moreActivity);

        moreActivity = new MoreActivityBtnValue();
        moreActivity.activityName = "通用活動3";
        moreActivity.moduleName = "CommonActivity";
        moreActivity.activityIcon = "lianxu_Icon";
        moreActivity.id = 28;
        mActivitylist.Add(moreActivity);

        moreActivity = new MoreActivityBtnValue();
        moreActivity.activityName = "雜貨店";
        moreActivity.moduleName = "SundriesShop";
        moreActivity.activityIcon = "zahuodian_Icon";
        moreActivity.id = 29;
        mActivitylist.Add(moreActivity);

        // Ids 55 to 58 copy the id 29 SundriesShop entry except for the id.
        moreActivity = new MoreActivityBtnValue();
        moreActivity.activityName = "雜貨店";
        moreActivity.moduleName = "SundriesShop";
        moreActivity.activityIcon = "zahuodian_Icon";
        moreActivity.id = 55;
        mActivitylist.Add(moreActivity);

        moreActivity = new MoreActivityBtnValue();
        moreActivity.activityName = "雜貨店";
        moreActivity.moduleName = "SundriesShop";
        moreActivity.activityIcon = "zahuodian_Icon";
        moreActivity.id = 56;
        mActivitylist.Add(moreActivity);

        moreActivity = new MoreActivityBtnValue();
        moreActivity.activityName = "雜貨店";
        moreActivity.moduleName = "SundriesShop";
        moreActivity.activityIcon = "zahuodian_Icon";
        moreActivity.id = 57;
        mActivitylist.Add(moreActivity);

        moreActivity = new MoreActivityBtnValue();
        moreActivity.activityName = "雜貨店";
        moreActivity.moduleName = "SundriesShop";
        moreActivity.activityIcon = "zahuodian_Icon";
        moreActivity.id = 58;
        mActivitylist.Add(moreActivity);

        // BoxActivity (31) and the BadGoldEgg entry (5601) near the end share a display name but
        // open different modules.
        moreActivity = new MoreActivityBtnValue();
        moreActivity.activityName = "幸運開箱";
        moreActivity.moduleName = "BoxActivity";
        moreActivity.activityIcon = "BoxActivity_Icon";
        moreActivity.id = 31;
        mActivitylist.Add(moreActivity);

        moreActivity = new MoreActivityBtnValue();
        moreActivity.activityName = "儲值有禮";
        moreActivity.moduleName = "AccPayGift";
        moreActivity.activityIcon = "AccPayGift_icon";
        moreActivity.id = 32;
        mActivitylist.Add(moreActivity);

        // Ids 33 to 36 copy the id 32 AccPayGift entry except for the id.
        moreActivity = new MoreActivityBtnValue();
        moreActivity.activityName = "儲值有禮";
        moreActivity.moduleName = "AccPayGift";
        moreActivity.activityIcon = "AccPayGift_icon";
        moreActivity.id = 33;
        mActivitylist.Add(moreActivity);

        moreActivity = new MoreActivityBtnValue();
        moreActivity.activityName = "儲值有禮";
        moreActivity.moduleName = "AccPayGift";
        moreActivity.activityIcon = "AccPayGift_icon";
        moreActivity.id = 34;
        mActivitylist.Add(moreActivity);

        moreActivity = new MoreActivityBtnValue();
        moreActivity.activityName = "儲值有禮";
        moreActivity.moduleName = "AccPayGift";
        moreActivity.activityIcon = "AccPayGift_icon";
        moreActivity.id = 35;
        mActivitylist.Add(moreActivity);

        moreActivity = new MoreActivityBtnValue();
        moreActivity.activityName = "儲值有禮";
        moreActivity.moduleName = "AccPayGift";
        moreActivity.activityIcon = "AccPayGift_icon";
        moreActivity.id = 36;
        mActivitylist.Add(moreActivity);

        // Ids 69 to 73 reuse the AccPayGift module with their own name and icon.
        moreActivity = new MoreActivityBtnValue();
        moreActivity.activityName = "每日累儲";
        moreActivity.moduleName = "AccPayGift";
        moreActivity.activityIcon = "dailyTired charge_icon";
        moreActivity.id = 69;
        mActivitylist.Add(moreActivity);

        moreActivity = new MoreActivityBtnValue();
        moreActivity.activityName = "每日累儲";
        moreActivity.moduleName = "AccPayGift";
        moreActivity.activityIcon = "dailyTired charge_icon";
        moreActivity.id = 70;
        mActivitylist.Add(moreActivity);

        moreActivity = new MoreActivityBtnValue();
        moreActivity.activityName = "每日累儲";
        moreActivity.moduleName = "AccPayGift";
        moreActivity.activityIcon = "dailyTired charge_icon";
        moreActivity.id = 71;
        mActivitylist.Add(moreActivity);

        moreActivity = new MoreActivityBtnValue();
        moreActivity.activityName = "每日累儲";
        moreActivity.moduleName = "AccPayGift";
        moreActivity.activityIcon = "dailyTired charge_icon";
        moreActivity.id = 72;
        mActivitylist.Add(moreActivity);

        moreActivity = new MoreActivityBtnValue();
        moreActivity.activityName = "每日累儲";
        moreActivity.moduleName = "AccPayGift";
        moreActivity.activityIcon = "dailyTired charge_icon";
        moreActivity.id = 73;
        mActivitylist.Add(moreActivity);

        // Ids 79 and 80 add two more GrowthProject entries with their own icons.
        // GetActivityData("GrowthProject") still returns id 3.
        moreActivity = new MoreActivityBtnValue();
        moreActivity.activityName = "成長基金";
        moreActivity.moduleName = "GrowthProject";
        moreActivity.activityIcon = "Growth_Plan_Icon_2";
        moreActivity.id = 79;
        mActivitylist.Add(moreActivity);

        moreActivity = new MoreActivityBtnValue();
        moreActivity.activityName = "成長豪禮";
        moreActivity.moduleName = "GrowthProject";
        moreActivity.activityIcon = "Growth_Plan_Icon_3";
        moreActivity.id = 80;
        mActivitylist.Add(moreActivity);

        // The four-digit ids from here are not in numeric order. The handler only tests ids for
        // equality, so order does not affect matching.
        moreActivity = new MoreActivityBtnValue();
        moreActivity.activityName = "自選豪禮";
        moreActivity.moduleName = "OptionalGift";
        moreActivity.activityIcon = "optionalGift_icon";
        moreActivity.id = 5501;
        mActivitylist.Add(moreActivity);

        moreActivity = new MoreActivityBtnValue();
        moreActivity.activityName = "聚寶盆";
        moreActivity.moduleName = "Cornucopia";
        moreActivity.activityIcon = "Cornucopia";
        moreActivity.id = 5001;
        mActivitylist.Add(moreActivity);

        moreActivity = new MoreActivityBtnValue();
        moreActivity.activityName = "超級置換";
        moreActivity.moduleName = "ItemChange";
        moreActivity.activityIcon = "itemChange_icon";
        moreActivity.id = 5401;
        mActivitylist.Add(moreActivity);

        moreActivity = new MoreActivityBtnValue();
        moreActivity.activityName = "積天紅包";
        moreActivity.moduleName = "DayRedPacket";
        moreActivity.activityIcon = "DayRedPacket";
        moreActivity.id = 5301;
        mActivitylist.Add(moreActivity);

        // Shares the id 18 entry's display name but has its own module and id, so the MonthCard
        // city flag ignores it.
        moreActivity = new MoreActivityBtnValue();
        moreActivity.activityName = "月卡";
        moreActivity.moduleName = "SpecialMonthCard";
        moreActivity.activityIcon = "SpecialMonthCard";
        moreActivity.id = 5101;
        mActivitylist.Add(moreActivity);

		// Ids 5701 to 5705 are identical except for the id.
		moreActivity = new MoreActivityBtnValue();
		moreActivity.activityName = "戰力提升";
		moreActivity.moduleName = "AccFightNum";
		moreActivity.activityIcon = "AccFightNum";
		moreActivity.id = 5701;
		mActivitylist.Add(moreActivity);

		moreActivity = new MoreActivityBtnValue();
		moreActivity.activityName = "戰力提升";
		moreActivity.moduleName = "AccFightNum";
		moreActivity.activityIcon = "AccFightNum";
		moreActivity.id = 5702;
		mActivitylist.Add(moreActivity);

		moreActivity = new MoreActivityBtnValue();
		moreActivity.activityName = "戰力提升";
		moreActivity.moduleName = "AccFightNum";
		moreActivity.activityIcon = "AccFightNum";
		moreActivity.id = 5703;
		mActivitylist.Add(moreActivity);

		moreActivity = new MoreActivityBtnValue();
		moreActivity.activityName = "戰力提升";
		moreActivity.moduleName = "AccFightNum";
		moreActivity.activityIcon = "AccFightNum";
		moreActivity.id = 5704;
		mActivitylist.Add(moreActivity);

		moreActivity = new MoreActivityBtnValue();
		moreActivity.activityName = "戰力提升";
		moreActivity.moduleName = "AccFightNum";
		moreActivity.activityIcon = "AccFightNum";
		moreActivity.id = 5705;
		mActivitylist.Add(moreActivity);

		// Ids 5801 to 5805 are identical except for the id.
		moreActivity = new MoreActivityBtnValue();
		moreActivity.activityName = "單筆儲值";
		moreActivity.moduleName = "AccDayPerpay";
		moreActivity.activityIcon = "AccDayPerpay";
		moreActivity.id = 5801;
		mActivitylist.Add(moreActivity);

		moreActivity = new MoreActivityBtnValue();
		moreActivity.activityName = "單筆儲值";
		moreActivity.moduleName = "AccDayPerpay";
		moreActivity.activityIcon = "AccDayPerpay";
		moreActivity.id = 5802;
		mActivitylist.Add(moreActivity);

		moreActivity = new MoreActivityBtnValue();
		moreActivity.activityName = "單筆儲值";
		moreActivity.moduleName = "AccDayPerpay";
		moreActivity.activityIcon = "AccDayPerpay";
		moreActivity.id = 5803;
		mActivitylist.Add(moreActivity);

		moreActivity = new MoreActivityBtnValue();
		moreActivity.activityName = "單筆儲值";
		moreActivity.moduleName = "AccDayPerpay";
		moreActivity.activityIcon = "AccDayPerpay";
		moreActivity.id = 5804;
		mActivitylist.Add(moreActivity);

		moreActivity = new MoreActivityBtnValue();
		moreActivity.activityName = "單筆儲值";
		moreActivity.moduleName = "AccDayPerpay";
		moreActivity.activityIcon = "AccDayPerpay";
		moreActivity.id = 5805;
		mActivitylist.Add(moreActivity);

		moreActivity = new MoreActivityBtnValue ();
		moreActivity.activityName = "神社許願";
		moreActivity.moduleName = "GodWishing";
		moreActivity.activityIcon = "godwish_icon";
		moreActivity.id = 88;
		mActivitylist.Add (moreActivity);

        moreActivity = new MoreActivityBtnValue();
        moreActivity.activityName = "幸運開箱";
        moreActivity.moduleName = "BadGoldEgg";
        moreActivity.activityIcon = "badgoldegg_icon";
        moreActivity.id = 5601;
        mActivitylist.Add(moreActivity);

        // Last entry, so GetActivityData also reaches it last.
        moreActivity = new MoreActivityBtnValue();
        moreActivity.activityName = "世界等級";
        moreActivity.moduleName = "WorldLevel";
        moreActivity.activityIcon = "world_level_icon";
        moreActivity.id = 89;
        mActivitylist.Add(moreActivity);
	}

	/// <summary>
	/// Builds a sprite name from the server's ctype, e.g. ctype 12 gives 12_Icon. The reply handler
	/// calls it only for positive values.
	/// </summary>
	private string BtnValueName(int ctype){
		var name = ctype + "_Icon";
		return name;
	}
}
