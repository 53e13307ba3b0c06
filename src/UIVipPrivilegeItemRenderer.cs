/*
 * Draws one VIP privilege row: an icon plus one or two digit sprites centred inside the Vip
 * widget, followed by the privilege text. After the text is set, the background and then the row
 * itself are resized through UIAutoSize, and only then does the base commit run.
 */
using LitJson;
using UnityEngine;

public class UIVipPrivilegeItemRenderer : UIAdaptiveItemRenderer
{
    private UISprite mVipIcon;

    private UIWidget mVip;

    private UISprite mVipNum1;

    private UISprite mVipNum2;

    private UILabel mInfoLabel;

    private UISprite mBackground;

    protected override void Start()
    {
        mInfoLabel = UnityHelper.GetLabel(transform, "From/InfoLabel");
        mVip = UnityHelper.Get<UIWidget>(transform, "From/Vip");
        mVipIcon = UnityHelper.GetSprite(transform, "From/Vip/VipIcon");
        mVipNum1 = UnityHelper.GetSprite(transform, "From/Vip/VipNum1");
        mVipNum2 = UnityHelper.GetSprite(transform, "From/Vip/VipNum2");
        mBackground = UnityHelper.GetSprite(transform, "Background");
        base.Start();
    }

    protected override void CommitData()
    {
        if (mData != null)
        {
            VipPrivilegeValue vipPrivilegeValue = mData as VipPrivilegeValue;
            if (vipPrivilegeValue.vip_level < 10)
            {
                mVipNum1.spriteName = "b_vip_" + vipPrivilegeValue.vip_level;
                mVipNum2.spriteName = string.Empty;
                // The widths are ints, so the margin is halved with integer division: a Vip width
                // of 100, icon of 40 and digit of 20 give 20, which puts the icon at 20 and the
                // digit at 60. An odd leftover loses half a pixel.
                float num = (mVip.width - (mVipIcon.width + mVipNum1.width)) / 2;
                mVipIcon.transform.localPosition = new Vector3(num, 0f, 0f);
                mVipNum1.transform.localPosition = new Vector3(num + (float)mVipIcon.width, 0f, 0f);
            }
            else
            {
                // With two digits, level 12 uses b_vip_1 and b_vip_2, laid out as icon, tens,
                // units from the same margin.
                mVipNum1.spriteName = "b_vip_" + vipPrivilegeValue.vip_level / 10;
                mVipNum2.spriteName = "b_vip_" + vipPrivilegeValue.vip_level % 10;
                float num2 = (mVip.width - (mVipIcon.width + mVipNum1.width + mVipNum2.width)) / 2;
                mVipIcon.transform.localPosition = new Vector3(num2, 0f, 0f);
                mVipNum1.transform.localPosition = new Vector3(num2 + (float)mVipIcon.width, 0f, 0f);
                mVipNum2.transform.localPosition = new Vector3(num2 + (float)mVipIcon.width + (float)mVipNum1.width, 0f, 0f);
            }
            mInfoLabel.text = vipPrivilegeValue.vip_info;
            mBackground.GetComponent<UIAutoSize>().Resize();
            gameObject.GetComponent<UIAutoSize>().Resize();
            base.CommitData();
        }
    }
}
