/*
 * Shows an item icon through a GoodsItemRenderer child, together with an owned/required count
 * coloured by whether the requirement is met. The child's clicks are handled locally: only
 * ITEM_CLICK opens the item view through UIGoodsItemRenderer.ShowItem, and nothing is forwarded to
 * this renderer's eventHandler.
 */
using UnityEngine;

/// <summary>
/// 物品数量item
/// </summary>
public class UIGoodsNumItemRenderer : UIItemRenderer
{
    private UIGoodsItemRenderer mItem;
    private UILabel mLblNum;

    protected override void Start()
    {
        GameObject item = AssetManager.LoadAtControls("GoodsItemRenderer") as GameObject;
        GameObject newItem = Object.Instantiate(item) as GameObject;
        newItem.transform.parent = transform;
        newItem.transform.localScale = Vector3.one;
        newItem.transform.localPosition = Vector3.zero;
        mItem = newItem.GetComponent<UIGoodsItemRenderer>();
        mItem.eventHandler = (type, data) =>
        {
            if (type == UIGoodsItemRenderer.ITEM_CLICK)
            {
                UIGoodsItemRenderer.ShowItem(data);
            }
        };

        UILabel lblName = UnityHelper.GetLabel(mItem, "Name");
        lblName.gameObject.SetActive(false);
        UILabel lblNum = UnityHelper.GetLabel(mItem, "Number");
        // The child's count is hidden by alpha; this renderer's own Number label shows it instead.
        lblNum.alpha = 0;

        mLblNum = UnityHelper.GetLabel(transform, "Number");
        base.Start();
    }

    protected override void CommitData()
    {
        ResourceNumValue value = mData as ResourceNumValue;
        mItem.Data = value.info.ToValueByBID();
        // Green when value.num reaches info.num, otherwise red; for example, 3 owned of 5 needed
        // shows a red 3/5.
        mLblNum.text = value.num >= value.info.num ? ColorConfig.GreenString + value.num + "/" + value.info.num : ColorConfig.RedString + value.num + "/" + value.info.num;
        base.CommitData();
    }
}
