using UnityEngine;

/// <summary>
/// Controller of the "GrabPearl" module (搶龍珠): asks GrabPearlModel for the rival guilds, shows them as a page of
/// tiles (UIGrabPageItemRenderer), a tile opens the guild's details (SnatchWin), whose Snatch button opens the crew
/// builder (GrabTeamWin) with the guild's crew list. A silver summon (GrabTeamBuyPopup) frees that member again.
/// </summary>
public class GrabPearlController : Controller
{
    private UIListContent mPages;
    private UILabel mGrabNum;
    private SnatchWin mSnatchWin;
    private GrabTeamWin mTeamWin;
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

        mModel = ModelManager.GetModel<GrabPearlModel>();
        mModel.AddObserver(GrabPearlEventType.GET_GRAB_GRADON_INFO, OnGetGrabGradonInfo);
        mModel.AddObserver(GrabPearlEventType.GRABTEAM_BUY_RESULT, OnGrabTeamBuyResult);
        mModel.DoGetGrabGradonInfo(1);
        base.Start();
    }

    protected override void OnDestroy()
    {
        if (mModel != null)
        {
            mModel.RemoveObserver(GrabPearlEventType.GET_GRAB_GRADON_INFO, OnGetGrabGradonInfo);
            mModel.RemoveObserver(GrabPearlEventType.GRABTEAM_BUY_RESULT, OnGrabTeamBuyResult);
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
        }
    }
}
