/*
 * Shows one material of a quick-refine cost as an icon from the direct-item table and a label in
 * need/num form; for example, need 3 and num 10 give 3/10.
 */
using UnityEngine;
/// <summary>
/// 进阶材料item
/// </summary>
public class UIEquipSuccinctQuickMaterialItemRenderer : UIItemRenderer
{
    private UISprite mSprIcon;
    private UILabel mLblNum;

    protected override void Start()
    {
        mSprIcon = UnityHelper.GetSprite(transform, "Icon");
        mLblNum = UnityHelper.GetLabel(transform, "Label");
        base.Start();
    }

    protected override void CommitData()
    {
        EquipSuccinctQuickMaterialItemValue value = mData as EquipSuccinctQuickMaterialItemValue;
        mSprIcon.spriteName = XmlModel.Get<XmlItemDirect>(value.item_id).head_icon;
        mLblNum.text = value.need + "/" + value.num;
        base.CommitData();
    }
}
