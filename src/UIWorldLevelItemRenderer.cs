/*
 * Renders one world-level bonus row. Start looks up four child labels, then CommitData fills them
 * from the WorldLevelItemValue in mData. It takes the row's tier from the shared list by index and
 * shows either the active or the inactive label according to status.
 */
using UnityEngine;

public class UIWorldLevelItemRenderer : UIItemRenderer
{
    private UILabel mLblName;
    private UILabel mLblDesc;
    private UILabel mLblUnActive;
    private UILabel mLblActive;

    protected override void Start()
    {
        mLblName = UnityHelper.GetLabel(transform, "Name");
        mLblDesc = UnityHelper.GetLabel(transform, "Desc");
        mLblUnActive = UnityHelper.GetLabel(transform, "UnActive");
        mLblActive = UnityHelper.GetLabel(transform, "Active");
        base.Start();
    }

    protected override void CommitData()
    {
        WorldLevelItemValue itemValue = this.mData as WorldLevelItemValue;
        // A status of 1 puts the colour string in front so the active row's condition is tinted;
        // any other status uses an empty prefix.
        mLblName.text = string.Format("{0}等級低於世界等級{1}級時生效", itemValue.status == 1 ? ColorConfig.GreenString : string.Empty, itemValue.data.listvo[itemValue.index].dlv);
        mLblDesc.text = string.Format("可享受[00FF00]{0}%[-]經驗加成", itemValue.data.listvo[itemValue.index].add);
        mLblUnActive.gameObject.SetActive(itemValue.status != 1);
        mLblActive.gameObject.SetActive(itemValue.status == 1);
        base.CommitData();
    }
}
