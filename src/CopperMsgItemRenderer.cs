/*
 * Shows one private message row. Start clears the day and info labels, and CommitData copies
 * time_str and message from a CopperMsgVO into them.
 */
using UnityEngine;

/// <summary>
/// 铜钱域私人信息Item
/// </summary>
public class CopperMsgItemRenderer : UIItemRenderer
{

    private UILabel mLblDesc;
    private UILabel mLblTime;

    protected override void Start()
    {
        mLblDesc = UnityHelper.GetLabel(transform, "InfoLabel");
        mLblDesc.text = string.Empty;
        mLblDesc.MakePixelPerfect();

        mLblTime = UnityHelper.GetLabel(transform, "DayLabel");
        mLblTime.text = string.Empty;
        mLblTime.MakePixelPerfect();
        base.Start();
    }
    protected override void CommitData()
    {
        base.CommitData();
        // mData must be a CopperMsgVO, or this cast throws.
        CopperMsgVO data = (CopperMsgVO)mData;
        
        mLblTime.text = data.time_str;
        mLblTime.MakePixelPerfect();

        mLblDesc.text = data.message;
        mLblDesc.MakePixelPerfect();
        
    }

  
}
