/*
 * Shows one refining-stone entry, using a scaled-down GoodsItemRenderer child for the icon plus
 * its own name and count labels. CommitData expects a ResourceValue and reads the refine-stone
 * table and the direct-item table with the same id.
 */
using UnityEngine;

/// <summary>
/// 装备精炼材料渲染器
/// </summary>
public class UIEquipSuccinctMaterialItemRenderer : UIItemRenderer
{
    private UIGoodsItemRenderer mItem;
    private UILabel mLblName;
    private UILabel mLblNum;

    protected override void Start()
    {
        GameObject item = AssetManager.LoadAtControls("GoodsItemRenderer") as GameObject;
        GameObject newItem = Object.Instantiate(item) as GameObject;
        newItem.transform.parent = transform;
        // The child is drawn at 70% size.
        newItem.transform.localScale = new Vector3(0.7f, 0.7f, 0.7f);
        newItem.transform.localPosition = Vector3.zero;
        mItem = newItem.GetComponent<UIGoodsItemRenderer>();
        mItem.eventHandler = eventHandler;

        UILabel lblName = UnityHelper.GetLabel(mItem, "Name");
        lblName.gameObject.SetActive(false);
        UILabel lblNum = UnityHelper.GetLabel(mItem, "Number");
        // The child's count is made invisible with alpha 0 rather than deactivated; this
        // renderer's own Number label shows the count.
        lblNum.alpha = 0;

        mLblName = UnityHelper.GetLabel(transform, "Name");
        mLblNum = UnityHelper.GetLabel(transform, "Number");

        base.Start();
    }

    protected override void CommitData()
    {
        ResourceValue value = mData as ResourceValue;
        mItem.Data = value.ToValue();
        XmlArmRefineStone xmlItem = XmlModel.Get<XmlArmRefineStone>(value.id);
        // The name is a quality prefix from ColorConfig, followed by the stone's experience value
        // and 經驗.
        mLblName.text = ColorConfig.QulityStr[XmlModel.Get<XmlItemDirect>(value.id).quality] + xmlItem.exp + "經驗";
        // Green for a positive count, red for zero or less.
        mLblNum.text = value.num > 0 ? ColorConfig.GreenString + value.num : ColorConfig.RedString + value.num;
        base.CommitData();
    }
}
