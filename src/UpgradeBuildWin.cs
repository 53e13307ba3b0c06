/*
 * Shows a building's level and progress from its data; Confirm hides the panel and then hands the
 * building's tid to the handler set through CloseHandler, while Close only hides it.
 */
using UnityEngine;

/// <summary>
/// Upgrade panel of a guild building. Data is the building's FamilyTeachInfoValue; confirming hands
/// the building id (tid) to CloseHandler, which sends the upgrade request.
/// </summary>
public class UpgradeBuildWin : UIItemRenderer
{
    private UILabel mLevel;
    private UILabel mProgress;
    /// <summary>
    /// Set only through CloseHandler; while it is null, Confirm just hides the panel.
    /// </summary>
    private EventHandler mCloseHandler;

    protected override void Start()
    {
        mLevel = UnityHelper.GetLabel(transform, "Level");
        mProgress = UnityHelper.GetLabel(transform, "Progress");
        EventDelegate.Add(UnityHelper.GetButton(transform, "Confirm").onClick, OnConfirm);
        EventDelegate.Add(UnityHelper.GetButton(transform, "Close").onClick, OnClose);
        base.Start();
    }

    public EventHandler CloseHandler
    {
        set { mCloseHandler = value; }
    }

    protected override void CommitData()
    {
        // Data of any other type leaves the labels as they were.
        FamilyTeachInfoValue info = mData as FamilyTeachInfoValue;
        if (info != null)
        {
            mLevel.text = "Lv." + info.lv;
            // For example, cur 3 and max 10 shows "3/10".
            mProgress.text = info.cur + "/" + info.max;
        }
    }

    private void OnConfirm()
    {
        AudioManager.PlayButtonSound();
        FamilyTeachInfoValue info = mData as FamilyTeachInfoValue;
        // Hides the panel before the handler runs, and even when there is no data or no handler.
        gameObject.SetActive(false);
        if (info != null && mCloseHandler != null)
        {
            mCloseHandler(info.tid);
        }
    }

    private void OnClose()
    {
        AudioManager.PlayButtonSound();
        gameObject.SetActive(false);
    }
}
