/*
 * Cell in a VIP privilege row. For type 1 it shows the ASObject's num as a number label; for type
 * 2 it shows num as a true/false flag sprite.
 */
using UnityEngine;

public class VipPrivilegeDescItemRenderer : UIItemRenderer
{
    private UILabel mLbl;
    private UISprite mFlag;

    protected override void Start()
    {
        mLbl = UnityHelper.GetLabel(transform, "Bg/Label");
        mFlag = UnityHelper.GetSprite(transform, "Bg/Flag");
        base.Start();
    }

    protected override void CommitData()
    {
        if (mData != null)
        {
            //根据type判定是特权还是只有特定VIP等级才可以永久进入挂机
            ASObject data = (ASObject)mData;
            // Direct casts require num and type to be stored as ints; any other type throws.
            int num = (int)data["num"];
            int type = (int)data["type"];
            mLbl.gameObject.SetActive(type == 1);
            mLbl.text = num.ToString();
            mLbl.MakePixelPerfect();

            mFlag.gameObject.SetActive(type == 2);
            // Any nonzero num shows imgTrue, and zero shows imgFalse.
            string flagStr = num == 0 ? "False" : "True";
            mFlag.spriteName = "img" + flagStr;
            mFlag.MakePixelPerfect();
        }
    }
}
