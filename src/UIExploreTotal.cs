/*
 * Shows the exploration summary as four UIExploreRewardRender sections inside a scroll view.
 * CommitData gives each section its part of an ExploreTotalValue, then Layout stacks the sections
 * vertically by their heights. The back and close buttons hide the panel, and Report also raises
 * ClickReport through onTrigger.
 */
using UnityEngine;

public class UIExploreTotal : UIScriptBehaviour 
{
    private UIExploreRewardRender mCommon;
    private UIExploreRewardRender mBoss;
    private UIExploreRewardRender mPvPWin;
    private UIExploreRewardRender mPvPLost;

	private UIScrollView mScrollView;
	
	protected override void Start()
	{
        mScrollView = UnityHelper.Get<UIScrollView>(transform, "ScrollView");
        mCommon = UnityHelper.Get<UIExploreRewardRender>(mScrollView, "Common");
        mBoss = UnityHelper.Get<UIExploreRewardRender>(mScrollView, "Boss");
        mPvPWin = UnityHelper.Get<UIExploreRewardRender>(mScrollView, "PvPWin");
        mPvPLost = UnityHelper.Get<UIExploreRewardRender>(mScrollView, "PvPLost");

        UIButton btnReport = UnityHelper.GetButton(transform, "Report");
        UIButton btnBack = UnityHelper.GetButton(transform, "Back");
        UIButton btnClose = UnityHelper.GetButton(transform, "Close");

        EventDelegate.Add(btnReport.onClick, OnClickReport);
        EventDelegate.Add(btnBack.onClick, OnClickClose);
        EventDelegate.Add(btnClose.onClick, OnClickClose);

		base.Start();
	}
	
	protected override void CommitData()
	{
		ExploreTotalValue data = mData as ExploreTotalValue;
		if (data != null)
		{
            mScrollView.ResetPosition();

            mCommon.Data = data.commonlist;
			mBoss.Data = data.bosslist;
            // Both PvP sections get the same pvplist; each section's type chooses its win or lost
            // part.
            mPvPWin.Data = data.pvplist;
            mPvPLost.Data = data.pvplist;

            Layout();
		}
	}

    private void Layout()
    {
        int height = mCommon.height;
        // Section heights stay 0 until their Start and CommitData have run, so Layout retries
        // every 0.1 seconds until the common section reports a height.
        if(height == 0)
        {
            UIDelayCall.Begin(gameObject, 0.1f, Layout);
            return;
        }

        // Order is common, PvP win, PvP lost, boss, each placed 10 units below the bottom of the
        // one above; e.g. common at y 0 with height 310 puts PvP win at -320.
        Vector3 pos = mPvPWin.transform.localPosition;
        pos.y = mCommon.transform.localPosition.y - mCommon.height - 10;
        mPvPWin.transform.localPosition = pos;

        pos = mPvPLost.transform.localPosition;
        pos.y = mPvPWin.transform.localPosition.y - mPvPWin.height - 10;
        mPvPLost.transform.localPosition = pos;

        pos = mBoss.transform.localPosition;
        pos.y = mPvPLost.transform.localPosition.y - mPvPLost.height - 10;
        mBoss.transform.localPosition = pos;
    }

    private void OnClickReport()
    {
        // The panel is hidden before ClickReport is raised.
        OnClickClose();
        if (onTrigger != null)
        {
            onTrigger("ClickReport", null);
        }
    }

    private void OnClickClose()
    {
        gameObject.SetActive(false);
    }
}
