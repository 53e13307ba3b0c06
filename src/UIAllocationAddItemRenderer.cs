/*
 * List entry that shows one ResourceValue as a goods icon. A click anywhere on its GameObject
 * raises Cancel_allocation with the entry, and the click is ignored if no eventHandler was
 * assigned.
 */
using UnityEngine;

public class UIAllocationAddItemRenderer : UIItemRenderer
{
    private UIGoodsItemRenderer mGoods;

    protected override void Start()
    {
        mGoods = UnityHelper.Get<UIGoodsItemRenderer>(transform, "GoodsItemRenderer");
        base.Start();

        UIEventListener.Get(gameObject).onClick = OnClickItem;
    }

    protected override void CommitData()
    {
        if (mData != null)
        {
            ResourceValue vo = mData as ResourceValue;
            mGoods.Data = vo.ToValue();
        }
    }

    private void OnClickItem(GameObject go)
    {
        if (eventHandler != null)
        {
            eventHandler("Cancel_allocation", mData);
        }
    }

}
