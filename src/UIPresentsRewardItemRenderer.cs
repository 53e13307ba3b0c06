/*
 * Reward item renderer that wraps a GoodsItemRenderer prefab instantiated as its child. CommitData
 * converts the ResourceValue data with ToValueByBID and passes it to the inner renderer, whose
 * click events open the item view.
 */
using UnityEngine;

public class UIPresentsRewardItemRenderer : UIItemRenderer
{
    UIGoodsItemRenderer itemRenderer;

    protected override void Start()
    {
        // InitView runs before base.Start, so the inner renderer already exists by then.
        InitView();
        base.Start();

    }

    void Update()
    {
    }

    /// <summary>
    /// 初始化视图
    /// 
    /// </summary>
    private void InitView()
    {
        GameObject tempPrefab = AssetManager.LoadAtModule("GoodsItemRenderer", "Controls");
        GameObject obj = Object.Instantiate(tempPrefab) as GameObject;
        obj.transform.parent = transform;
        obj.transform.localScale = Vector3.one;
        obj.transform.localPosition = Vector3.zero;

        itemRenderer = obj.GetComponent<UIGoodsItemRenderer>();
    }

    protected override void CommitData()
    {
        base.CommitData();
        var resValue = (ResourceValue)mData;
        if (resValue != null && itemRenderer != null)
        {
            itemRenderer.Data = resValue.ToValueByBID();
            itemRenderer.eventHandler = OnClickItem;
        }
    }

    private void OnClickItem(string type, object data)
    {
        // Only "clickGoodsItem" events that carry data open the item view.
        if (type == "clickGoodsItem" && data != null)
        {
            UIGoodsItemRenderer.ShowItem(data);
        }
    }
}
