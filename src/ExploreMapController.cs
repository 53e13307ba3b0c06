/*
 * Runs the old explore screen. All UIExplore views report to one trigger handler, player choices
 * go to ExploreModel, and the views are redrawn when the model notifies. Start wires the node
 * buttons and the views, subscribes to the model events, then starts the model and requests the
 * initial state; OnDestroy clears the model and unsubscribes. A choice made in one step is kept
 * for the next request: the node from CLICK_START is used by DO_EXPLORE, and the meeting from
 * SELECT_MEET is used by DO_MEETING. A finished exploration requests the initial state again,
 * which brings back the node map.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Old explore map (module "ExploreMap"): the area nodes, the node and time choice that start an
/// exploration, the running area with its meetings, totals and reports, and the finish. It owns
/// the UIExplore* views and answers their triggers through ExploreModel.
/// </summary>
public class ExploreMapController : Controller
{
    private GameObject mNodes;
    private UIExploreNode mNode;
    private UIExploreTimeSelector mTime;
    private UIExploreArea mArea;
    private UIExploreMeeting mMeeting;
    private UIExploreTotal mTotal;
    private UIExploreReport mReport;

    private ExploreNodeValue mSelectNode;
    private ExploreAdvValue mSelectAdv;

    private ExploreModel mModel;

    protected override void Start()
    {
        // Each node button is named after its area id.
        mNodes = UnityHelper.GetObject(transform, "Nodes");
        // Inactive buttons are included (true), so nodes that are hidden now also get the handler;
        // OnInitSucceed later shows or hides them.
        foreach (UIButton button in mNodes.GetComponentsInChildren<UIButton>(true))
        {
            EventDelegate.Add(button.onClick, OnClickNode);
        }
        UIButton close = UnityHelper.GetButton(transform, "Close");
        EventDelegate.Add(close.onClick, OnClickClose);

        // The views start inactive, so their triggers are set before their Start reads them.
        mNode = UnityHelper.Get<UIExploreNode>(transform, "Node");
        mTime = UnityHelper.Get<UIExploreTimeSelector>(transform, "TimeSelector");
        mArea = UnityHelper.Get<UIExploreArea>(transform, "Area");
        mMeeting = UnityHelper.Get<UIExploreMeeting>(transform, "Meeting");
        mTotal = UnityHelper.Get<UIExploreTotal>(transform, "Total");
        mReport = UnityHelper.Get<UIExploreReport>(transform, "Report");
        // All six views share OnTrigger, which tells their requests apart by type.
        mNode.onTrigger = mTime.onTrigger = mArea.onTrigger = OnTrigger;
        mMeeting.onTrigger = mTotal.onTrigger = mReport.onTrigger = OnTrigger;

        mModel = ModelManager.GetModel<ExploreModel>();
        mModel.AddObserver(ExploreEventType.INIT_SUCCEED, OnInitSucceed);
        // A started exploration is handled like initialisation, so the whole screen is redrawn
        // from mModel.Area.
        mModel.AddObserver(ExploreEventType.EXPLORE_SUCCEED, OnInitSucceed);
        mModel.AddObserver(ExploreEventType.TIMER, OnTimer);
        mModel.AddObserver(ExploreEventType.REFRESH_SUCCEED, OnRefreshSucceed);
        mModel.AddObserver(ExploreEventType.MEETING_SUCCEED, OnMeetingSucceed);
        mModel.AddObserver(ExploreEventType.INIT_TOTAL_SUCCEED, OnInitTotalSucceed);
        mModel.AddObserver(ExploreEventType.INIT_REPORT_SUCCEED, OnInitReportSucceed);
        mModel.AddObserver(ExploreEventType.FINISH_SUCCEED, OnFinishSucceed);
        mModel.Start();
        // The observers are registered before the request, so OnInitSucceed is in place whenever
        // INIT_SUCCEED is raised.
        mModel.DoInitialize();

        base.Start();
    }

    protected override void OnDestroy()
    {
        if (mModel != null)
        {
            // The model is cleared before the observers are removed.
            mModel.Clear();
            mModel.RemoveObserver(ExploreEventType.INIT_SUCCEED, OnInitSucceed);
            mModel.RemoveObserver(ExploreEventType.EXPLORE_SUCCEED, OnInitSucceed);
            mModel.RemoveObserver(ExploreEventType.TIMER, OnTimer);
            mModel.RemoveObserver(ExploreEventType.REFRESH_SUCCEED, OnRefreshSucceed);
            mModel.RemoveObserver(ExploreEventType.MEETING_SUCCEED, OnMeetingSucceed);
            mModel.RemoveObserver(ExploreEventType.INIT_TOTAL_SUCCEED, OnInitTotalSucceed);
            mModel.RemoveObserver(ExploreEventType.INIT_REPORT_SUCCEED, OnInitReportSucceed);
            mModel.RemoveObserver(ExploreEventType.FINISH_SUCCEED, OnFinishSucceed);
            mModel = null;
        }
        base.OnDestroy();
    }

    /// <summary>
    /// dstatus 0 is idle (the node map); any other status shows the area being explored.
    /// </summary>
    private void OnInitSucceed(object data)
    {
        ExploreAreaValue area = mModel.Area;
        // The node and time popups close on every initialisation, so they do not stay open after
        // an exploration starts or finishes.
        mNode.gameObject.SetActive(false);
        mTime.gameObject.SetActive(false);
        mArea.gameObject.SetActive(area.dstatus != 0);
        if (area.dstatus != 0)
        {
            mArea.Data = area;
        }
        foreach (UIButton button in mNodes.GetComponentsInChildren<UIButton>(true))
        {
            // A button whose node is unknown to the model, or has opened other than 1, is hidden.
            ExploreNodeValue node = mModel.GetNodeByID(int.Parse(button.name));
            button.gameObject.SetActive(node != null && node.opened == 1);
        }
    }

    private void OnTimer(object data)
    {
        mArea.UpdateTime();
    }

    private void OnRefreshSucceed(object data)
    {
        mArea.UpdateAbility();
    }

    private void OnMeetingSucceed(object data)
    {
        mArea.UpdateMeetCount();
        // The meeting list is rebuilt from mModel.Advs after each meeting; the data of this event
        // is the reward list.
        mMeeting.Data = new ListCollection(mModel.Advs);
        RewardPopup.Show(data as List<ResourceValue>);
    }

    private void OnInitTotalSucceed(object data)
    {
        mTotal.gameObject.SetActive(true);
        mTotal.Data = mModel.Total;
    }

    private void OnInitReportSucceed(object data)
    {
        mReport.gameObject.SetActive(true);
        mReport.Data = new ListCollection(mModel.Reports);
    }

    private void OnFinishSucceed(object data)
    {
        mModel.DoInitialize();
    }

    private void OnClickNode()
    {
        mNode.gameObject.SetActive(true);
        // UIButton.current is the clicked button during onClick, so this one handler serves every
        // node button, and the button's name is the area id.
        mNode.Data = mModel.GetNodeByID(int.Parse(UIButton.current.name));
    }

    private void OnClickClose()
    {
        ModuleManager.Show("Main");
    }

    private void OnTrigger(string type, object data)
    {
        switch (type)
        {
            case ExploreEventType.CLICK_START:
                mSelectNode = data as ExploreNodeValue;
                mTime.gameObject.SetActive(true);
                mTime.Data = mSelectNode;
                break;
            case ExploreEventType.DO_EXPLORE:
                // data is the time chosen in the time selector, and the area comes from the node
                // kept at CLICK_START.
                mModel.DoStartExplore(mSelectNode.area_id, (int)data);
                break;
            case ExploreEventType.CLICK_REFRESH:
                mModel.DoRefresh();
                break;
            case ExploreEventType.CLICK_MEETING:
                mMeeting.gameObject.SetActive(true);
                mMeeting.Data = new ListCollection(mModel.Advs);
                break;
            case ExploreEventType.SELECT_MEET:
                // The two-choice popup destroys itself after a choice, so each meeting gets a new one.
                mSelectAdv = data as ExploreAdvValue;
                GameObject go = Instantiate(Load("ExploreMeetSelector")) as GameObject;
                go.transform.parent = transform;
                go.transform.localScale = Vector3.one;
                UIExploreMeetSelector selector = go.GetComponent<UIExploreMeetSelector>();
                selector.onTrigger = OnTrigger;
                selector.Data = mSelectAdv;
                break;
            case ExploreEventType.DO_MEETING:
                // data is the choice sent back by the two-choice meeting popup, and the meeting
                // index comes from mSelectAdv.
                mModel.DoMeeting(mSelectAdv.idx, (int)data);
                break;
            case ExploreEventType.CLICK_TOTAL:
                mModel.DoInitTotal();
                break;
            case ExploreEventType.CLICK_REPORT:
                mModel.DoInitReport();
                break;
            case ExploreEventType.DO_CHECK_REPORT:
                // The report's battle_key replays that fight through BattleModel.
                ModelManager.GetModel<BattleModel>().StartReportBattle((data as ExploreReportValue).battle_key);
                break;
            case ExploreEventType.CLICK_FINISH:
                mModel.DoFinish();
                break;
            case ExploreEventType.CLOSE_AREA:
                // Closing the area leaves the screen the same way the Close button does, back to
                // "Main".
                OnClickClose();
                break;
        }
    }
}
