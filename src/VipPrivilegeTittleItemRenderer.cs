/*
 * Title cell that shows a string passed as data; non-string data throws on the cast.
 */
using UnityEngine;

public class VipPrivilegeTittleItemRenderer : UIItemRenderer
{
    private UILabel mLbl;
    
    protected override void Start()
    {
        mLbl = UnityHelper.GetLabel(transform, "Bg/Label");
        base.Start();
    }

    protected override void CommitData()
    {
        if (mData!=null)
        {
            //VIP特权名字
            string desc = (string)mData;
            mLbl.text = desc;
        }
    }
}
