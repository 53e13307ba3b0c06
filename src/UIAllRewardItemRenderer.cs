/*
 * List entry that shows one ResourceValue as a goods icon. When its add button is clicked, it
 * raises Join_allocation with that same entry for the owning list to handle.
 */
using UnityEngine;

public class UIAllRewardItemRenderer : UIItemRenderer
{
    private UIGoodsItemRenderer mGoods;
    private UIButton mAddBtn;

    protected override void Start()
    {
        mGoods = UnityHelper.Get<UIGoodsItemRenderer>(transform, "GoodsItemRenderer");
        mAddBtn = UnityHelper.GetButton(transform, "AddBtn");

        base.Start();

        EventDelegate.Add(mAddBtn.onClick, OnAdd);
    }

    protected override void CommitData()
    {
        if (mData != null)
        {
            ResourceValue vo = mData as ResourceValue;
            mGoods.Data = vo.ToValue();
        }
    }

    private void OnAdd()
    {
        eventHandler("Join_allocation", mData);
    }



}
