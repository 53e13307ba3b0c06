/*
 * Shows the explore battle reports in a scroll view of ExploreReportRender items and forwards
 * their events, such as "DoCheckReport", to onTrigger. Data that is not a ListCollection is
 * ignored, and the current list stays.
 */
using UnityEngine;

public class UIExploreReport : UIScriptBehaviour
{
    private UIScrollView mScrollView;
    private UIListContent mLayout;

    protected override void Start()
    {
        mScrollView = UnityHelper.Get<UIScrollView>(transform, "ScrollView");

        mLayout = UnityHelper.Get<UIListContent>(mScrollView, "Layout");
        mLayout.ItemRenderer = AssetManager.LoadAtModule("ExploreReportRender", "Explore");
        mLayout.eventHandler = onTrigger;

        UIButton back = UnityHelper.GetButton(transform, "Back");
        EventDelegate.Add(back.onClick, OnClickBack);

        base.Start();
    }

    protected override void CommitData()
    {
        ListCollection collection = mData as ListCollection;
        if (collection != null)
        {
            mScrollView.ResetPosition();
            mLayout.DataProvider = collection;
        }
    }

    private void OnClickBack()
    {
        gameObject.SetActive(false);
    }
}
