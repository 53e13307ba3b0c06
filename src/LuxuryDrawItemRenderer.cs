using UnityEngine;

/// <summary>
/// One slot of a draw wheel. Data is a ResourceValue (an item, or an awaken skill of ctype
/// "awaken_skill") that the GoodsItemRenderer child draws. tid 0 lights the slot (the wheel's
/// moving highlight or the result), any other value dims it.
/// </summary>
public class LuxuryDrawItemRenderer : UIItemRenderer
{
    private UIGoodsItemRenderer mGoods;
    private GameObject mLight;

    protected override void Start()
    {
        mGoods = UnityHelper.Get<UIGoodsItemRenderer>(transform, "GoodsItemRenderer");
        mLight = UnityHelper.GetObject(transform, "Light");
        base.Start();
    }

    protected override void CommitData()
    {
        ResourceValue res = mData as ResourceValue;
        if (res == null)
        {
            return;
        }
        mGoods.Data = res.ToValue();
        mLight.SetActive(res.tid == 0);
    }
}
