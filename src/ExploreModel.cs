/*
 * Keeps the explore feature's and its shop's client-side state, and exchanges it with the server
 * through SocketManager. The public Do methods push requests by module and method id. The
 * constructor registers one private callback for each id. Each callback checks the action result,
 * copies response fields into the shared fields and raises a named observer event. mArea is a
 * single object updated in place and passed with several events, so observers that keep it see
 * later changes. Start and Clear add and remove a countdown that requests fresh state when a timer
 * runs out.
 */
using System;
using System.Collections.Generic;
using Welrovo.Util;

public class ExploreModel : Model
{
    //变量
    private List<ExploreNodeValue> mNodes;
    private List<ExploreAdvValue> mAdvs;
    private List<ExploreReportValue> mReports;
    /// <summary>
    /// Shop rows read once from XML in the constructor; both shop callbacks walk them in this order
    /// to build the shop list.
    /// </summary>
    private List<XmlExploreShop> mShops;
    private ExploreAreaValue mArea;
    private ExploreTotalValue mTotal;
    /// <summary>
    /// Exchange currency balance, set from init and explore responses and lowered locally after a
    /// successful exchange.
    /// </summary>
    private int mPaper;
    private int mOpenType;
    /// <summary>
    /// Shop cooldown taken from the open-shop response; callers can also overwrite it.
    /// </summary>
    private int mColdTime;
    /// <summary>
    /// Null until the first searching-list response arrives; the reward callback writes into it.
    /// </summary>
    private ExploreSearchingListVO mExploreSearchingVO;

    private SocketManager mSocketManager;


    //属性
    public List<ExploreNodeValue> Nodes{ get{ return mNodes; } }
    public List<ExploreAdvValue> Advs{ get{ return mAdvs; } }
    public List<ExploreReportValue> Reports{ get{ return mReports; } }
    public ExploreAreaValue Area{ get{ return mArea; } }
    public ExploreTotalValue Total{ get{ return mTotal; } }
    public int Paper { get { return mPaper; } }
    public int OpenType
    {
        get { return mOpenType; }
        set { mOpenType = value; } 
    }
    public int ColdTime
    {
        get { return mColdTime; }
        set { mColdTime = value; }
    }

    public ExploreModel()
    {
        mNodes = new List<ExploreNodeValue>();
        mAdvs = new List<ExploreAdvValue>();
        mReports = new List<ExploreReportValue>();
        mArea = new ExploreAreaValue();
        // eventlist has to exist before the first response because the callbacks fill it rather
        // than assign it, and the area view reads its Count.
        mArea.eventlist = new List<ExploreEventValue>();
        mTotal = new ExploreTotalValue();
        mShops = XmlModel.GetAll<XmlExploreShop>();
        mSocketManager = SocketManager.GetInstance();
        // Each registration pairs a module and method id with the callback for its response; the
        // Do methods below send on the same pairs.
        mSocketManager.RegisterCallback((int)ModuleID.EXPLORE, (int)ExploreMethod.INIT, InitCallback, true);
        mSocketManager.RegisterCallback((int)ModuleID.EXPLORE, (int)ExploreMethod.EXPLORE, ExploreCallback, true);
        mSocketManager.RegisterCallback((int)ModuleID.EXPLORE, (int)ExploreMethod.REFRESH, RefreshCallback, true);
        mSocketManager.RegisterCallback((int)ModuleID.EXPLORE, (int)ExploreMethod.MEETING, MeetingCallback, true);
        mSocketManager.RegisterCallback((int)ModuleID.EXPLORE, (int)ExploreMethod.TOTAL, TotalCallback, true);
        mSocketManager.RegisterCallback((int)ModuleID.EXPLORE, (int)ExploreMethod.REPORT, ReportCallback, true);
        mSocketManager.RegisterCallback((int)ModuleID.EXPLORE, (int)ExploreMethod.FINISH, FinishCallback, true);
        mSocketManager.RegisterCallback((int)ModuleID.EXPLORE_SHOP, (int)ExploreShopMethod.OPEN, OpenShopCallback, true);
        mSocketManager.RegisterCallback((int)ModuleID.EXPLORE_SHOP, (int)ExploreShopMethod.EXCHANGE, ExchangeCallback, true);
        mSocketManager.RegisterCallback((int)ModuleID.EXPLORE_SHOP, (int)ExploreShopMethod.REFRESH, RefreshShopCallback, true);
        mSocketManager.RegisterCallback((int)ModuleID.EXPLORE, (int)ExploreMethod.SEARCHING_LIST, OpenSearchingCallback, true);
        mSocketManager.RegisterCallback((int)ModuleID.EXPLORE, (int)ExploreMethod.SEARCHING_REFRESH, FlashSearchingCallback, true);
        mSocketManager.RegisterCallback((int)ModuleID.EXPLORE, (int)ExploreMethod.SEARCHING_REWARD, GetSearchingRewardCallback, true);
    }

    /// <summary>
    /// 初始化探索数据回调
    /// </summary>
    private void InitCallback(ASObject response, ASObject request)
    {
        if (ActionResult.Check(response["actionResult"], ActionResult.Type.LABEL) == false) return;
        int status = (int)response["dstatus"];
        mArea.dstatus = status;
        mArea.area_id = (int)response["area_id"];
        mArea.ctime = (int)response["ctime"];
        mArea.nexttime = (int)response["nexttime"];
        mArea.battle_num = (int)response["battle_num"];
        mPaper = (int)response["paper"];
        // The lists are filled in place, so each field keeps the same list instance.
        ObjectHelper.SetValue(mArea.eventlist, response["eventlist"]);
        ObjectHelper.SetValue(mNodes, response["arealist"]);
        ObjectHelper.SetValue(mAdvs, response["adventurelist"]);
        // adv_cout mirrors the adventure list size, so the area view can show the count without
        // the list.
        mArea.adv_cout = mAdvs.Count;
        NotifyAnObserver("InitSucceed", mArea);
    }

    /// <summary>
    /// 开始探索地区回调
    /// </summary>
    private void ExploreCallback(ASObject response, ASObject request)
    {
        if (ActionResult.Check(response["actionResult"], ActionResult.Type.LABEL) == false) return;
        mArea.dstatus = (int)response["dstatus"];
        mArea.area_id = (int)response["area_id"];
        mArea.ctime = (int)response["ctime"];
        mArea.nexttime = (int)response["nexttime"];
        mArea.battle_num = (int)response["battle_num"];
        mPaper = (int)response["paper"];
        ObjectHelper.SetValue(mArea.eventlist, response["eventlist"]);
        ObjectHelper.SetValue(mNodes, response["arealist"]);
        ObjectHelper.SetValue(mAdvs, response["adventurelist"]);
		mArea.adv_cout = mAdvs.Count;
        // Same field updates as InitCallback; only the raised event name differs.
        NotifyAnObserver("ExploreSucceed", mArea);
    }

    /// <summary>
    /// 一键刷新回调
    /// </summary>
    private void RefreshCallback(ASObject response, ASObject request)
    {
        ActionResult result = ObjectHelper.Get<ActionResult>(response["actionResult"]);
        // The server message is shown whether or not the refresh succeeded; only result 1 updates
        // battle_num and raises the event.
        LabelAlert.Show(result.msg);
        if(result.result == 1)
        {
            mArea.battle_num = (int)response["battle_num"];
            NotifyAnObserver("RefreshSucceed", null);
        }
    }

    /// <summary>
    /// 遭遇事件回调
    /// </summary>
    private void MeetingCallback(ASObject response, ASObject request)
    {
        if (ActionResult.Check(response["actionResult"], ActionResult.Type.LABEL) == false) return;
        // The adventure index comes from the request built by DoMeeting, not from the response.
        int idx = (int)request["idx"];
        // Removes the first adventure with that idx; if none matches, the list and the count stay
        // unchanged.
        RemoveAdv(idx);
		mArea.adv_cout = mAdvs.Count;
        List<ResourceValue> rewards = ObjectHelper.Get<List<ResourceValue>>(response["reward"]);
        NotifyAnObserver("MeetingSucceed", rewards);
    }

    /// <summary>
    /// 初始化冒险总览信息回调
    /// </summary>
    private void TotalCallback(ASObject response, ASObject request)
    {
        if (ActionResult.Check(response["actionResult"], ActionResult.Type.LABEL) == false) return;
        // The three overview sections are replaced with new objects on each response.
        mTotal.commonlist = ObjectHelper.Get<ExploreCommonValue>(response["commonlist"]);
        mTotal.bosslist = ObjectHelper.Get<ExploreBossValue>(response["bosslist"]);
        mTotal.pvplist = ObjectHelper.Get<ExplorePvPValue>(response["pvplist"]);
        NotifyAnObserver("InitTotalSucceed", null);
    }

    /// <summary>
    /// 初始化历史记录回调
    /// </summary>
    private void ReportCallback(ASObject response, ASObject request)
    {
        if (ActionResult.Check(response["actionResult"], ActionResult.Type.LABEL) == false) return;
        ObjectHelper.SetValue(mReports, response["battlelist"]);
        NotifyAnObserver("InitReportSucceed", null);
    }

    /// <summary>
    /// 完成探险回调
    /// </summary>
    private void FinishCallback(ASObject response, ASObject request)
    {
        if (ActionResult.Check(response, ActionResult.Type.LABEL) == false) return;
        // Zeroing ctime also stops OnTimer from counting down, because it returns early at 0.
        mArea.dstatus = 0;
        mArea.area_id = 0;
        mArea.ctime = 0;
        NotifyAnObserver("FinishSucceed", null);
    }

    /// <summary>
    /// 兑换物品回调
    /// </summary>
    private void ExchangeCallback(ASObject response, ASObject request)
    {
        ActionResult actionResult = ObjectHelper.Get<ActionResult>(response["actionResult"]);
        if (ActionResult.Check(actionResult, false, true))
        {
            List<StoneValue> stonelist = ObjectHelper.Get<List<StoneValue>>(response["stoneList"]);
            for(int i = 0; i < stonelist.Count; i++)
            {
                ModelManager.GetModel<GlobalModel>().FormatStoneWashAddBuyOne(stonelist[i]);
            }
            // One stone opens the single-stone popup. Any other count, zero included, opens the
            // list popup with the stones sorted by StoneValueComparer.
            if (stonelist.Count == 1)
            {
                ExploreStonePopup.Show(stonelist[0]);
            }
            else
            {
                stonelist.Sort(StoneValueComparer.Instance);
                ExploreStoneRewardPopup.Show(stonelist, null);
            }

            // Shop id and quantity are read back from the request sent by DoExchange.
            int etmid = (int)request["etid"];
            int count = (int)request["num"];
            XmlExploreShop shop = XmlModel.Get<XmlExploreShop>(etmid);
            if (shop != null && shop.exchange_cost > 0)
            {
                // Paper drops by cost times quantity: cost 20 and num 3 lower it by 60. Rows
                // without a positive cost leave it unchanged.
                mPaper -= shop.exchange_cost * count;
            }
            NotifyAnObserver("ExchangeSucceed", etmid);
        }
        else
        {
            // No message is shown for status 99902; EXCHANGE_FAILED is raised for every failure.
            if(actionResult.status != 99902) LabelAlert.Show(actionResult.msg);
            NotifyAnObserver("EXCHANGE_FAILED", null);
        }
    }

    /// <summary>
    /// Builds the same shop list as OpenShopCallback and raises the same event, but leaves
    /// mColdTime as it was.
    /// </summary>
    private void RefreshShopCallback(ASObject response, ASObject request)
    {
        if (ActionResult.Check(response["actionResult"], ActionResult.Type.LABEL) == false) return;
        List<StoneValue> stonelist = ObjectHelper.Get<List<StoneValue>>(response["stoneList"]);
        ListCollection value = new ListCollection();
        for (int i = 0; i < mShops.Count; i++)
        {
            ExploreShopValue item = new ExploreShopValue();
            item.xml = mShops[i];
            // Stone-type rows take the server stones in order, one each. With rows STONE, other,
            // STONE and a single stone a, the first row gets a and the third gets none. Other rows
            // carry only their XML data.
            if (mShops[i].purchase_type == (int)ExploreShopType.STONE && stonelist.Count > 0)
            {
                item.stone = stonelist[0];
                stonelist.RemoveAt(0);
            }
            value.Add(item);
        }
        NotifyAnObserver("OpenShopSucceed", value);
    }

    private void OpenShopCallback(ASObject response, ASObject request)
    {
        if (ActionResult.Check(response["actionResult"], ActionResult.Type.LABEL) == false) return;
        List<StoneValue> stonelist = ObjectHelper.Get<List<StoneValue>>(response["stoneList"]);
        ListCollection value = new ListCollection();
        for (int i = 0; i < mShops.Count; i++)
        {
            ExploreShopValue item = new ExploreShopValue();
            item.xml = mShops[i];
            if (mShops[i].purchase_type == (int)ExploreShopType.STONE && stonelist.Count > 0)
            {
                item.stone = stonelist[0];
                stonelist.RemoveAt(0);
            }
            value.Add(item);
        }
        // The cooldown is stored only here, after the list is built.
        mColdTime = (int)response["cold"];
        NotifyAnObserver("OpenShopSucceed", value);
    }

    public void DoOpenSearching()
    {
        mSocketManager.PushMessage((int)ModuleID.EXPLORE, (int)ExploreMethod.SEARCHING_LIST, null);
    }

    private void OpenSearchingCallback(ASObject response, ASObject request)
    {
        if (ActionResult.Check(response["actionResult"], ActionResult.Type.LABEL) == false) return;
        // Each list response replaces the VO, so istick values written by earlier reward responses
        // are overwritten.
        mExploreSearchingVO = ObjectHelper.Get<ExploreSearchingListVO>(response["listvo"]);
        NotifyAnObserver("OpenSearchingSucceed", null);
    }



    public void DoFlashSearching()
    {
        mSocketManager.PushMessage((int)ModuleID.EXPLORE, (int)ExploreMethod.SEARCHING_REFRESH, null);
    }

    private void FlashSearchingCallback(ASObject response, ASObject request)
    {
        if (ActionResult.Check(response, ActionResult.Type.LABEL) == false) return;
        // Asks for the list again, so OpenSearchingSucceed follows this event once the new list
        // arrives.
        DoOpenSearching();
        NotifyAnObserver("FlashSearchingSucceed", null);
    }



    public void DoGetSearchingReward(int id, int tick)
    {
        ASObject request = new ASObject();
        request["id"] = id;
        request["tick"] = tick;
        mSocketManager.PushMessage((int)ModuleID.EXPLORE, (int)ExploreMethod.SEARCHING_REWARD, request);
    }

    private void GetSearchingRewardCallback(ASObject response, ASObject request)
    {
        if (ActionResult.Check(response, ActionResult.Type.LABEL) == false) return;
        // tick and id are read from the request built by DoGetSearchingReward.
        int tickType = (int)request["tick"];
        int Id = (int)request["id"];
        // For tick 2 the VO's istick takes the id. Any other tick clears it to 0 and passes the
        // tick with the event. Both paths need mExploreSearchingVO from an earlier list response.
        if (tickType == 2)
        {
            mExploreSearchingVO.istick = Id;
            NotifyAnObserver("GetSearchingReward2Succeed", null);
        }
        else
        {
            mExploreSearchingVO.istick = 0;
            NotifyAnObserver("GetSearchingRewardSucceed", tickType);
        }
    }


    /// <summary>
    /// Linear search by area_id over the nodes from the last init or explore response; returns the
    /// first match, or null.
    /// </summary>
    public ExploreNodeValue GetNodeByID(int id)
    {
        for(int i = 0; i < mNodes.Count; i++)
        {
            if(mNodes[i].area_id == id)
            {
                return mNodes[i];
            }
        }
        return null;
    }

    public ExploreSearchingListVO GetExploreSearchingVO
    {
        get { return mExploreSearchingVO; }
    }

    /// <summary>
    /// 更新冒险进度计时器回调
    /// </summary>
    private void OnTimer()
    {
        // ctime 0 means no running explore, so the tick does nothing.
        if (mArea.ctime == 0) return;
        mArea.ctime--;
        mArea.nexttime--;
        NotifyAnObserver("Timer", null);
        // The Timer event fires first; then, if either counter has run out, full state is
        // requested again. For example, ctime 3 and nexttime 1 become 2 and 0 after one tick,
        // which triggers DoInitialize.
        if (mArea.nexttime <= 0 || mArea.ctime <= 0)
        {
            DoInitialize();
        }
    }

    private void RemoveAdv(int idx)
    {
        for (int i = 0; i < mAdvs.Count; i++)
        {
            if (mAdvs[i].idx == idx)
            {
                mAdvs.RemoveAt(i);
                break;
            }
        }
    }
    public void DoInitialize()
    {
        mSocketManager.PushMessage((int)ModuleID.EXPLORE, (int)ExploreMethod.INIT, null);
    }
    public void DoStartExplore(int areaID, int time)
    {
        ASObject request = new ASObject();
        request["area_id"] = areaID;
        // The time argument is sent under the cost_id key.
        request["cost_id"] = time;
        mSocketManager.PushMessage((int)ModuleID.EXPLORE, (int)ExploreMethod.EXPLORE, request);
    }

    public void DoRefresh()
    {
        mSocketManager.PushMessage((int)ModuleID.EXPLORE, (int)ExploreMethod.REFRESH, null);
    }

    public void DoMeeting(int idx, int answer)
    {
        ASObject request = new ASObject();
        request["idx"] = idx;
        request["answer_id"] = answer;
        mSocketManager.PushMessage((int)ModuleID.EXPLORE, (int)ExploreMethod.MEETING, request);
    }

    public void DoInitTotal()
    {
        mSocketManager.PushMessage((int)ModuleID.EXPLORE, (int)ExploreMethod.TOTAL, null);
    }

    public void DoInitReport()
    {
        mSocketManager.PushMessage((int)ModuleID.EXPLORE, (int)ExploreMethod.REPORT, null);
    }

    public void DoFinish()
    {
        mSocketManager.PushMessage((int)ModuleID.EXPLORE, (int)ExploreMethod.FINISH, null);
    }

    public void DoExchange(int id, int num)
    {
        ASObject request = new ASObject();
        request["etid"] = id;
        request["num"] = num;
        mSocketManager.PushMessage((int)ModuleID.EXPLORE_SHOP, (int)ExploreShopMethod.EXCHANGE, request);
    }
    public void DoOpenShop()
    {
        mSocketManager.PushMessage((int)ModuleID.EXPLORE_SHOP, (int)ExploreShopMethod.OPEN, null);
    }
    public void DoRefreshShop()
    {
        mSocketManager.PushMessage((int)ModuleID.EXPLORE_SHOP, (int)ExploreShopMethod.REFRESH, null);
    }

    /// <summary>
    /// 开始探索
    /// </summary>
    public void Start()
    {
        // Registers OnTimer with arguments 1f and -1; Clear removes it, so each Start is meant to
        // be paired with a Clear.
        UpdateManager.GetInstance().AddTimerHandler(OnTimer, 1f, -1);
    }

    /// <summary>
    /// 清理探索
    /// </summary>
    public void Clear()
    {
        UpdateManager.GetInstance().RemoveTimerHandler(OnTimer);
    }
}
