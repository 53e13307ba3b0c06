/*
 * Shows a scrollable log of allocation entries: Start finds the list and close button under the
 * From node, CommitData binds the entries, and closing only hides the object.
 */
using System.Collections.Generic;
using UnityEngine;

/**
 * 怒点分配日志
 * */
public class AllocationLogWin : UIItemRenderer
{
    private UIButton mCloseBtn;
    private UIListContent mList;

    protected override void Start()
    {
        Transform from = UnityHelper.Get<Transform>(transform, "From");
        mCloseBtn = UnityHelper.GetButton(from, "CloseBtn");
        mList = UnityHelper.Get<UIListContent>(from, "Canvas/ScrollView/ListContent");
        mList.ItemRenderer = AssetManager.LoadAtModule("AllocationLogItemRenderer", "ArmyGroup");
        base.Start();
        EventDelegate.Add(mCloseBtn.onClick, OnClose);
    }

    protected override void CommitData()
    {
        if (mData != null)
        {
            // mData must be a List<AllocationLogValue>; any other type becomes a null list through
            // the as-cast.
            mList.DataProvider = new ListCollection(mData as System.Collections.Generic.List<AllocationLogValue>);
        }

    }

    private void OnClose()
    {
        gameObject.SetActive(false);
    }
}
