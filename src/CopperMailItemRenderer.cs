/*
 * Fills a mail row from a CopperMailVO and switches between the mail layout and a "MoreType"
 * object. The look button shows only when the mail has a battle key. Start looks up the labels and
 * the button and hides both layouts, so nothing is visible until CommitData runs. Clicking the
 * button plays a sound and passes "ClickBattleKey" and the row's data to the list's eventHandler.
 */
using UnityEngine;

/// <summary>
/// 铜钱域邮件Item
/// </summary>
public class CopperMailItemRenderer : UIItemRenderer
{
    private UILabel mLblDesc;
    private UILabel mLblTittle;
    private UILabel mLblTime;
    //战报key
    private UIButton mBtn;
    private Transform mMoreType;
    private Transform mMail;

    protected override void Start()
    {
        mLblDesc = UnityHelper.GetLabel(transform, "Mail/InfoLabel");
        mLblDesc.text = string.Empty;
        mLblDesc.MakePixelPerfect();
        mLblTittle = UnityHelper.GetLabel(transform, "Mail/DesLabel");
        mLblTittle.text = string.Empty;
        mLblTittle.MakePixelPerfect();

        mLblTime = UnityHelper.GetLabel(transform, "Mail/DayLabel");
        mLblTime.text = string.Empty;
        mLblTime.MakePixelPerfect();

        mBtn = UnityHelper.GetButton(transform, "Mail/LookBtn");
        // The click goes through OnClickBtn to OnClick, which raises the event only when an
        // eventHandler is set.
        EventDelegate.Add(mBtn.onClick, OnClickBtn);
        mBtn.gameObject.SetActive(false);

        mMail = UnityHelper.Get<Transform>(transform, "Mail");
        mMail.gameObject.SetActive(false);
        mMoreType = UnityHelper.Get<Transform>(transform, "MoreType");
        mMoreType.gameObject.SetActive(false);
        base.Start();
    }
    private void OnClick()
    {
        AudioManager.PlayButtonSound();
        if (eventHandler != null)
        {
            eventHandler("ClickBattleKey", mData);
        }
    }
    private void OnClickBtn()
    {
        OnClick();
    }


    protected override void CommitData()
    {
        base.CommitData();
        CopperMailVO data = (CopperMailVO)mData;
        // moreType 0 shows the mail layout. Any other value shows only the MoreType object,
        // although the labels below are still filled.
        if (data.moreType == 0)
        {
            mMoreType.gameObject.SetActive(false);
            mMail.gameObject.SetActive(true);
        }
        else
        {
            mMoreType.gameObject.SetActive(true);
            mMail.gameObject.SetActive(false);
        }
        mLblDesc.text = data.text;
        mLblDesc.MakePixelPerfect();


        mLblTittle.text = data.mtitle;
        mLblTittle.MakePixelPerfect();


        mLblTime.text = data.time_str;
        mLblTime.MakePixelPerfect();

        // The button is hidden only when battle_key equals string.Empty; any other value shows it.
        if (data.battle_key == string.Empty)
        {
            mBtn.gameObject.SetActive(false);
        }
        else
        {
            mBtn.gameObject.SetActive(true);
        }
    }
}
