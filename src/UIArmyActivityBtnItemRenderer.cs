/*
 * Shows one activity button with its icon, a red dot and an optional countdown until it opens. A
 * positive remainingTime disables the icon and starts a countdown driven by UpdateManager, which
 * re-enables the icon when it runs out. OnDestroy removes that timer handler. The NoOpen sprite is
 * kept in step with the countdown label's visibility.
 */
using UnityEngine;

public class UIArmyActivityBtnItemRenderer : UIItemRenderer
{
    private UIButton mActivityIcon;
    private UILabel mActivityName;
    private UISprite mRedDot;
    private UILabel mRemainingTime;
    private UISprite mNoOpen;

    int remainingTime;

    protected override void Start()
    {
        mActivityIcon = UnityHelper.GetButton(transform, "ActivityIcon");
        mActivityName = UnityHelper.GetLabel(transform, "ActivityName");
        mRedDot = UnityHelper.GetSprite(transform, "RedDot");
        mRemainingTime = UnityHelper.GetLabel(transform, "RemainingTime");
        mNoOpen = UnityHelper.GetSprite(transform, "NoOpen");

        mActivityName.text = string.Empty;

        base.Start();


        EventDelegate.Add(mActivityIcon.onClick, OnClick);
    }

    void OnDestroy()
    {
        UpdateManager.GetInstance().RemoveTimerHandler(UpdataNoWarTime);
    }

    void OnClick()
    {
        MoreActivityBtnValue vo = mData as MoreActivityBtnValue;
        eventHandler("Click_activity_button", vo);
    }

    protected override void CommitData()
    {
        if (mData != null)
        {
            MoreActivityBtnValue vo = mData as MoreActivityBtnValue;
            mActivityIcon.normalSprite = vo.activityIcon;
            mActivityIcon.disabledSprite = vo.activityDisableIcon;

            // This status-based red dot is replaced below for the ArmyGroupTurntable module and
            // for an empty module name.
            mRedDot.gameObject.SetActive(vo.status == 1);

            if (vo.remainingTime > 0)
            {
                mActivityIcon.isEnabled = false;
                mRemainingTime.gameObject.SetActive(true);
                this.remainingTime = vo.remainingTime;
                UpdataNoWarTime();
            }
            else
            {
                // Removing the handler here stops a countdown left running from earlier data on
                // this reused renderer.
                UpdateManager.GetInstance().RemoveTimerHandler(UpdataNoWarTime);
                mActivityIcon.isEnabled = true;
                mRemainingTime.gameObject.SetActive(false);
            }
            mNoOpen.gameObject.SetActive(mRemainingTime.gameObject.activeSelf);

            //军团宝箱特殊
            if (vo.moduleName == "ArmyGroupTurntable")
            {
                DirectValue value = ModelManager.GetModel<GlobalModel>().GetDirectByID(12137);
                mRedDot.gameObject.SetActive(value != null && value.num > 0);
            }
            else if (vo.moduleName == string.Empty)
            {
                // Red dot only when TimeHelper.Week() returns 1 and the local hour is 17 or
                // earlier.
                int daysum = TimeHelper.Week();
                mRedDot.gameObject.SetActive(daysum == 1 && System.DateTime.Now.Hour <= 17);
            }
        }
    }

    /// <summary>
    /// Shows the current value and then decrements. A start of 2 displays 2, 1 and 0; the call that
    /// reaches -1 stops the timer and enables the icon.
    /// </summary>
    public void UpdataNoWarTime()
    {
        mRemainingTime.text = TimeHelper.GetStringToChineseNoSecond(remainingTime) + "後開放";

        remainingTime--;
        if (remainingTime < 0)
        {
            UpdateManager.GetInstance().RemoveTimerHandler(UpdataNoWarTime);
            
            if ( mRemainingTime != null)
                mRemainingTime.gameObject.SetActive(false);

            mActivityIcon.isEnabled = true;

        }
        else
        {
            // Removing before adding keeps a single registration, since this method is both the
            // first call from CommitData and the timer callback itself.
            UpdateManager.GetInstance().RemoveTimerHandler(UpdataNoWarTime);
            UpdateManager.GetInstance().AddTimerHandler(UpdataNoWarTime, 1f, -1);
            if (mRemainingTime != null)
                mRemainingTime.gameObject.SetActive(true);

            mActivityIcon.isEnabled = false;
        }
        mNoOpen.gameObject.SetActive(mRemainingTime.gameObject.activeSelf);
    }
}
