/*
 * Lists adventures in a scroll view using the ExploreMeetRender prefab. Events from the renders,
 * such as "OpenMeeting", go to this panel's onTrigger, and new data resets the scroll position
 * before the list is replaced.
 */
using UnityEngine;

public class UIExploreMeeting : UIScriptBehaviour
{
    private UIScrollView mScrollView;
    private UIListLayout mLayout;

    protected override void Start()
    {
        mScrollView = UnityHelper.Get<UIScrollView>(transform, "ScrollView");

        mLayout = UnityHelper.Get<UIListLayout>(mScrollView, "Layout");
        mLayout.ItemRenderer = AssetManager.LoadAtModule("ExploreMeetRender", "Explore");
        mLayout.EventHandler = onTrigger;

        UIButton back = UnityHelper.GetButton(transform, "Back");
        EventDelegate.Add(back.onClick, OnClickClose);

        UIButton close = UnityHelper.GetButton(transform, "Close");
        EventDelegate.Add(close.onClick, OnClickClose);

        base.Start();
    }

    protected override void CommitData()
    {
        mScrollView.ResetPosition();
        mLayout.DataProvider = mData as ListCollection;
    }

    private void OnClickClose()
    {
        gameObject.SetActive(false);
    }
}
