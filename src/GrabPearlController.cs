using UnityEngine;

/// <summary>
/// Controller of the "GrabPearl" module (搶龍珠): asks GrabPearlModel for the rival guilds, shows them as a page of
/// tiles (UIGrabPageItemRenderer), a tile opens the guild's details (SnatchWin), whose Snatch button opens the crew
/// builder (GrabTeamWin) with the guild's crew list. A silver summon (GrabTeamBuyPopup) frees that member again.
/// The builder's "Go_play" sends the crew on the raid; its team fight ("Open_fight") plays in the "BattleTeam"
/// module. LogBtn asks for the raid log, which SnatchLogWin shows ("Open_log").
/// </summary>
public class GrabPearlController : Controller
{
    private UIListContent mPages;
    private UILabel mGrabNum;
    private SnatchWin mSnatchWin;
    private GrabTeamWin mTeamWin;
    private SnatchLogWin mLogWin;
    private GrabPearlValue mValue;
    private GrabPearlModel mModel;

    protected override void Start()
    {
        mPages = UnityHelper.Get<UIListContent>(transform, "ScrollView/ListContent");
        mPages.ItemRenderer = Load("GrabPageItemRenderer");
        mPages.eventHandler = OnEventHandler;
        mGrabNum = UnityHelper.GetLabel(transform, "GrabNum");
        mSnatchWin = UnityHelper.Get<SnatchWin>(transform, "SnatchWin");
        mSnatchWin.eventHandler = OnEventHandler;
        mTeamWin = UnityHelper.Get<GrabTeamWin>(transform, "GrabTeamWin");
        mTeamWin.eventHandler = OnEventHandler;
        mLogWin = UnityHelper.Get<SnatchLogWin>(transform, "SnatchLogWin");
        EventDelegate.Add(UnityHelper.GetButton(transform, "LogBtn").onClick, OnClickLog);

        mModel = ModelManager.GetModel<GrabPearlModel>();
        mModel.AddObserver(GrabPearlEventType.GET_GRAB_GRADON_INFO, OnGetGrabGradonInfo);
        mModel.AddObserver(GrabPearlEventType.GRABTEAM_BUY_RESULT, OnGrabTeamBuyResult);
        mModel.AddObserver(GrabPearlEventType.OPEN_FIGHT, OnOpenFight);
        mModel.AddObserver(GrabPearlEventType.OPEN_LOG, OnOpenLog);
        mModel.DoGetGrabGradonInfo(1);
        base.Start();
    }

    protected override void OnDestroy()
    {
        if (mModel != null)
        {
            mModel.RemoveObserver(GrabPearlEventType.GET_GRAB_GRADON_INFO, OnGetGrabGradonInfo);
            mModel.RemoveObserver(GrabPearlEventType.GRABTEAM_BUY_RESULT, OnGrabTeamBuyResult);
            mModel.RemoveObserver(GrabPearlEventType.OPEN_FIGHT, OnOpenFight);
            mModel.RemoveObserver(GrabPearlEventType.OPEN_LOG, OnOpenLog);
            mModel = null;
        }
    }

    private void OnGetGrabGradonInfo(object data)
    {
        mValue = data as GrabPearlValue;
        mGrabNum.text = "剩餘搶奪次數：" + mValue.grab_num;
        // The reply carries the requested page of guilds: one page of tiles.
        ListCollection pages = new ListCollection();
        pages.Add(mValue.family_list);
        mPages.DataProvider = pages;
    }

    private void OnGrabTeamBuyResult(object data)
    {
        mTeamWin.OnSetBuyData(data);
    }

    private void OnOpenFight(object data)
    {
        ModelManager.GetModel<BattleTeamModel>().StartReportBattle(data as string);
    }

    private void OnClickLog()
    {
        AudioManager.PlayButtonSound();
        mModel.DoGetGrabLogRequest();
    }

    private void OnOpenLog(object data)
    {
        mLogWin.gameObject.SetActive(true);
        mLogWin.Data = data;
    }

    private void OnEventHandler(string type, object data)
    {
        switch (type)
        {
            case GrabPearlEventType.OPEN_SNATCH_WIN:
                mSnatchWin.gameObject.SetActive(true);
                mSnatchWin.Data = data;
                break;
            case GrabPearlEventType.OPEN_TEAM_WIN:
                mTeamWin.gameObject.SetActive(true);
                mTeamWin.Data = mValue.crew_list;
                break;
            case GrabPearlEventType.GO_PLAY:
                mModel.DoGoPlayRequest(data as ASObject);
                break;
        }
    }
}
