/*
 * List cell for one recharge tier. CommitData shows the XmlCharge price, base coins and bonus
 * coins, and the button sends "Go_recharge" with that XmlCharge. A nonzero gave_num2 is shown as
 * the bonus, together with the limited-purchase label and, on the listed App Store targets, the
 * recommend badge. The user's pay_money list is checked afterwards: if a past payment has the same
 * price, the cell falls back to gave_num and hides the label and the badge.
 */
using UnityEngine;

public class UIRechargeItemRenderer : UIItemRenderer
{
	private NumberSprite mPriceLabel;

    private UILabel mLeftGoldNum;
    private UILabel mRightGoldNum;
    private UISprite mSong;
    private UISprite mRightGoldIcon;
    private Transform mInfo;
	private UILabel mInfoLabel;
	private UIButton mRechargeBtn;
    private UILabel mLimitedLabel;
    private UISprite mRecommend;

	protected override void Start ()
	{
		mPriceLabel = UnityHelper.Get<NumberSprite> (transform, "PriceLabel");

        mLeftGoldNum = UnityHelper.GetLabel(transform, "Gold/LeftGoldNum");
        mRightGoldNum = UnityHelper.GetLabel(transform, "Gold/RightGoldNum");
        mSong = UnityHelper.GetSprite(transform, "Gold/Song");
        mRightGoldIcon = UnityHelper.GetSprite(transform, "Gold/RightGoldIcon");
        mInfoLabel = UnityHelper.GetLabel(transform, "Info/InfoLabel");
        mInfo = UnityHelper.Get<Transform>(transform, "Info");
        mLimitedLabel = UnityHelper.GetLabel(transform, "LimitedLabel");
        mRecommend = UnityHelper.GetSprite(transform, "Recommend");
        // Both texts are set once here; CommitData only toggles the limited label and never shows
        // the info panel.
        mLimitedLabel.text = "[763800](限購1次)[-]";
        mInfo.gameObject.SetActive(false);
        mInfoLabel = UnityHelper.GetLabel(mInfo, "InfoLabel");
        mInfoLabel.text = "30日內每日返利";
		mRechargeBtn = UnityHelper.GetButton (transform, "RechargeBtn");

		base.Start ();
		EventDelegate.Add (mRechargeBtn.onClick, OnRecharge);
	}

	protected override void CommitData ()
	{
		if (mData != null) {
			XmlCharge item = mData as XmlCharge;

			mPriceLabel.num = item.price.ToString ();
			mPriceLabel.Execute ();
			mLeftGoldNum.text = "[FFFAAF]" + item.coins_num + "[-]";
            mRecommend.gameObject.SetActive(false);
            // For example, gave_num 0 and gave_num2 60 show 60 with the limit label, until
            // pay_money holds this price and the loop below hides the bonus.
            if (item.gave_num2 != 0)
            {
                if (item.gave_num2 <= 0)
                {
                    setGaveVisible(false);
                }
                else
                {
                    setGaveVisible(true);
                }
                mRightGoldNum.text = "[FFFAAF]" + item.gave_num2 + "[-]";
                mLimitedLabel.gameObject.SetActive(true);
                if (Config.Target == PlatformTarget.AppStore || Config.Target == PlatformTarget.IDSAppStore 
					|| Config.Target == PlatformTarget.IDSYQCRAppStore 
					|| Config.Target == PlatformTarget.IDSYJNAppStore
					|| Config.Target == PlatformTarget.IDSYQCRGJBAppStore
					|| Config.Target == PlatformTarget.IDSYJNOLAppStore
					|| Config.Target == PlatformTarget.VallevexAppStore)
                {
                    mRecommend.gameObject.SetActive(true);
                }
            }
            else
            {
                if (item.gave_num <= 0)
                {
                    setGaveVisible(false);
                }
                else
                {
                    setGaveVisible(true);
                }
                mRightGoldNum.text = "[FFFAAF]" + item.gave_num + "[-]";
                mLimitedLabel.gameObject.SetActive(false);
            }

            // Matching is by price alone, so any earlier payment of the same amount counts, and
            // one match or several give the same result.
            for (int i = 0; i < GlobalModel.GetUser().pay_money.Count; i++)
            {
                if (GlobalModel.GetUser().pay_money[i] == item.price)
                {
                    mLimitedLabel.gameObject.SetActive(false);
                    mRecommend.gameObject.SetActive(false);

                    if (item.gave_num <= 0)
                    {
                        setGaveVisible(false);
                    }
                    else
                    {
                        setGaveVisible(true);
                    }
                    mRightGoldNum.text = "[FFFAAF]" + item.gave_num + "[-]";
                }
                
            }
		}
	}

    /// <summary>
    /// Shows or hides the bonus amount together with its Song sprite and icon, so the three always
    /// change as a group.
    /// </summary>
    private void setGaveVisible(bool visible)
    {
        mRightGoldNum.gameObject.SetActive(visible);
        mSong.gameObject.SetActive(visible);
        mRightGoldIcon.gameObject.SetActive(visible);
    }
	
	private void OnRecharge ()
	{
		AudioManager.PlayButtonSound ();

		eventHandler ("Go_recharge", mData);
	}
}
