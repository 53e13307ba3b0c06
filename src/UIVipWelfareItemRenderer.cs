/*
 * Reward cell that wraps an instantiated GoodsItemRenderer. CommitData converts the ResourceValue
 * with ToValueByBID, hands it to the inner renderer, and routes that renderer's clicks to the item
 * detail popup.
 */
using UnityEngine;

public class UIVipWelfareItemRenderer : UIItemRenderer
{
    UIGoodsItemRenderer itemRenderer;

    protected override void Start()
    {
        InitView();
        base.Start();
    }
    
    void Update()
    {

    }

    private void InitView()
    {
        GameObject loadAsset = AssetManager.LoadAtModule("GoodsItemRenderer", "Controls");
        GameObject copy = GameObject.Instantiate(loadAsset) as GameObject;
        copy.transform.parent = transform;
        copy.transform.localScale = Vector3.one;
        copy.transform.localPosition = Vector3.zero;
        itemRenderer = copy.GetComponent<UIGoodsItemRenderer>();
    }

    protected override void CommitData()
    {
        base.CommitData();
        ResourceValue itemValue = (ResourceValue)mData;
        // Nothing is pushed while itemRenderer is still null, i.e. before InitView has run.
        if (itemValue != null && itemRenderer != null)
        {
            itemRenderer.Data = itemValue.ToValueByBID();
            itemRenderer.eventHandler = OnClickItem;
        }
    }

    private void OnClickItem(string type, object data)
    {
        // Only clickGoodsItem events that carry data open the item popup.
        if (type == "clickGoodsItem" && data != null)
        {
            UIGoodsItemRenderer.ShowItem(data);
        }
    }
}
