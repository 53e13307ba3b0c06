/*
 * Displays one property bonus as a green "name:value%" label. The name is looked up in
 * XmlNumericBaseCell by the property's type.
 */
using UnityEngine;

public class HellBattleLabel : UIItemRenderer
{
    private UILabel mLbl;

    protected override void Start()
    {
        mLbl = UnityHelper.GetLabel(transform, "Label");
        mLbl.text = string.Empty;

        base.Start();
    }

    protected override void CommitData()
    {
        HellBattleProperty hellBattleProperty = (HellBattleProperty)mData;
        XmlNumericBaseCell xmlNumericBaseCell = XmlModel.Get<XmlNumericBaseCell>(hellBattleProperty.type);
        mLbl.text = "[01fd30]" + xmlNumericBaseCell.display_st + ":" + hellBattleProperty.value + "%";
        mLbl.MakePixelPerfect();
    }
}
