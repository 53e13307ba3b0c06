/*
 * Screen that shows a common and a luxury month card and drives buying and claiming them. Start
 * builds the view, subscribes to three MonthCardModel notifications and requests the current
 * state. OnOpenMonthPay caches that state in mData and redraws both cards, binding each card's
 * single button to either a buy or a claim handler. Buy handlers check the top-up condition and
 * the user's gold locally before asking the model. Claim handlers record the card in mGetType so
 * OnShowReward can show the matching reward list and then reload the state.
 */
using System.Collections.Generic;
using UnityEngine;

public class MonthCardController : Controller
{
    private MonthCardModel mModel;
	/// <summary>
	/// Latest state from the server; every button handler and OnToRecharge read it, so they rely on
	/// OnOpenMonthPay having run at least once.
	/// </summary>
	private MonthCardValue mData;

    private GameObject mCommonMonthCard;
    private GameObject mLuxuryMonthCard;
    private UILabel mConditionCommon;
    private UILabel mConditionLuxury;
    private UILabel mGiveGoldCommon;
    private UILabel mGiveGoldLuxury;
    private UILabel mDaysCommon;
    private UILabel mDaysLuxury;
    private UIButton mBuyCommon;
    private UIButton mBuyLuxury;
    private UILabel mCostCommon;
    private UILabel mCostLuxury;
    private UILabel mBuyLabelCommon;
    private UILabel mBuyLabelLuxury;

    private UIAddSpriteAtLabel mAddSpriteConditionCommon;
    private UIAddSpriteAtLabel mAddSpriteConditionLuxury;
    private UIAddSpriteAtLabel mAddSpriteCostCommon;
    private UIAddSpriteAtLabel mAddSpriteCostLuxury;

    /// <summary>
    /// Card of the last claim request, 0 common and 1 luxury; OnShowReward reads it when the
    /// success notice arrives.
    /// </summary>
    private int mGetType;

	protected override void Start()
	{
        // The view is built before the state request at the end of Start, so the labels exist when
        // OnOpenMonthPay fills them.
        InitializeView();

		base.Start();
        

        mModel = ModelManager.GetModel<MonthCardModel>();
        mModel.AddObserver("Open_month_pay", OnOpenMonthPay);
        mModel.AddObserver("Get_month_pay_reward_succ", OnShowReward);
        mModel.AddObserver("To_recharge", OnToRecharge);

        // The reply arrives through the Open_month_pay notification and lands in OnOpenMonthPay.
        mModel.DoOpenMonthPay();
	}

	/// <summary>
	/// Observers are removed by the same names and methods used in Start; mModel is null if Start
	/// never ran.
	/// </summary>
	protected override void OnDestroy() {
        if (mModel != null) {
            mModel.RemoveObserver("Open_month_pay", OnOpenMonthPay);
            mModel.RemoveObserver("Get_month_pay_reward_succ", OnShowReward);
            mModel.RemoveObserver("To_recharge", OnToRecharge);
        }
        base.OnDestroy();
	}

    private void InitializeView() {
        UITexture Background = UnityHelper.Get<UITexture>(transform, "Background");
        // The background is moved down by half the real screen height; a RealHeight of 720 puts it
        // at y = -360.
        Background.transform.localPosition = new Vector3(0, -Config.RealHeight / 2f);

        mCommonMonthCard = UnityHelper.GetObject(transform, "CenterCanvas/CommonMonthCard");
        mLuxuryMonthCard = UnityHelper.GetObject(transform, "CenterCanvas/LuxuryMonthCard");

        mConditionCommon = UnityHelper.GetLabel(mCommonMonthCard, "Description/Condition");
        mConditionLuxury = UnityHelper.GetLabel(mLuxuryMonthCard, "Description/Condition");
        mGiveGoldCommon = UnityHelper.GetLabel(mCommonMonthCard, "Description/GiveGold");
        mGiveGoldLuxury = UnityHelper.GetLabel(mLuxuryMonthCard, "Description/GiveGold");
        mDaysCommon = UnityHelper.GetLabel(mCommonMonthCard, "Description/Days");
        mDaysLuxury = UnityHelper.GetLabel(mLuxuryMonthCard, "Description/Days");
        mBuyCommon = UnityHelper.GetButton(mCommonMonthCard, "Description/Buy");
        mBuyLuxury = UnityHelper.GetButton(mLuxuryMonthCard, "Description/Buy");
        mCostCommon = UnityHelper.GetLabel(mCommonMonthCard, "Description/Cost");
        mCostLuxury = UnityHelper.GetLabel(mLuxuryMonthCard, "Description/Cost");
        mBuyLabelCommon = UnityHelper.GetLabel(mBuyCommon, "Label");
        mBuyLabelLuxury = UnityHelper.GetLabel(mBuyLuxury, "Label");

        mAddSpriteConditionCommon = UnityHelper.Get<UIAddSpriteAtLabel>(mCommonMonthCard, "Description/Condition");
        mAddSpriteConditionLuxury = UnityHelper.Get<UIAddSpriteAtLabel>(mLuxuryMonthCard, "Description/Condition");
        mAddSpriteCostCommon = UnityHelper.Get<UIAddSpriteAtLabel>(mCommonMonthCard, "Description/Cost");
        mAddSpriteCostLuxury = UnityHelper.Get<UIAddSpriteAtLabel>(mLuxuryMonthCard, "Description/Cost");
    }
    

    #region View Controll
    private void OnOpenMonthPay(object data) {
        MonthCardValue value = data as MonthCardValue;
        mData = value;
        
        // The progress is red while have_pay is below need_gold and green once it is met, for
        // example 200/500 red and 500/500 green.
        if (value.have_pay < value.need_gold) {
            mConditionCommon.text = "儲值 {daoju_05} " + "[FF0000]" + value.have_pay + "/" + value.need_gold + "[-]" + " 即可購買";
        } else {
            mConditionCommon.text = "儲值 {daoju_05} " + "[00FF00]" + value.have_pay + "/" + value.need_gold + "[-]" + " 即可購買";
        }
        // The sprite helper on this label is refreshed after its text changes; the cost label's
        // helper is likewise refreshed after its text is set.
        mAddSpriteConditionCommon.Refresh();


        // Only the first reward entry's num is shown, so reward needs at least one item.
        mGiveGoldCommon.text = "每日贈送" + value.reward[0].num + "元寶";

        // buy_status 0 selects the buy layout with condition, 3000 price and OnBuyCommon; any
        // other value selects the claim layout.
        if (value.buy_status == 0) {
            mConditionCommon.gameObject.SetActive(true);
            mBuyLabelCommon.text = "購買";
            mBuyCommon.isEnabled = true;
            mDaysCommon.text = "持續" + value.max_day + "天";
            mCostCommon.text = "花費:" + 3000 + " {daoju_05}";
            mAddSpriteCostCommon.Refresh();
            mCostCommon.gameObject.SetActive(true);
            mBuyCommon.normalSprite = "Btn_samllD_s1";
            // The other handler is removed first, so after a layout switch the button does not
            // fire both buy and claim.
            EventDelegate.Remove(mBuyCommon.onClick, OnGetCommon);
            EventDelegate.Add(mBuyCommon.onClick, OnBuyCommon);
        } else {
            mConditionCommon.gameObject.SetActive(false);
            // is_get 2 disables the button with the claimed label; any other value keeps it
            // enabled for a claim.
            if (value.is_get == 2) {
                mBuyLabelCommon.text = "已領取";
                mBuyCommon.isEnabled = false;
            } else {
                mBuyLabelCommon.text = "領取";
                mBuyCommon.isEnabled = true;
            }
            EventDelegate.Remove(mBuyCommon.onClick, OnBuyCommon);
            EventDelegate.Add(mBuyCommon.onClick, OnGetCommon);
            mBuyCommon.normalSprite = "Btn_samllB_s1";
            mDaysCommon.text = "剩餘可領取天數：" + "[00FF00]" + value.left_day + "天";
            mCostCommon.gameObject.SetActive(false);
        }

        // The luxury card repeats the same steps with its lux_ fields, a price of 8000 and an
        // open-ended day text.
        if (value.luxury.lux_have_pay < value.luxury.lux_need_gold) {
            mConditionLuxury.text = "儲值 {daoju_05} " + "[FF0000]" + value.luxury.lux_have_pay + "/" + value.luxury.lux_need_gold + "[-]" + " 即可購買";
        } else {
            mConditionLuxury.text = "儲值 {daoju_05} "+ "[00FF00]" + value.luxury.lux_have_pay + "/" + value.luxury.lux_need_gold + "[-]" + " 即可購買";
        }
        mAddSpriteConditionLuxury.Refresh();
        
        // As with the common card, lux_reward needs at least one entry.
        mGiveGoldLuxury.text = "每日贈送" + value.luxury.lux_reward[0].num + "元寶";

        if (value.luxury.lux_buy_status == 0) {
            mConditionLuxury.gameObject.SetActive(true);
            mBuyLabelLuxury.text = "購買";
            mBuyLuxury.isEnabled = true;
            mDaysLuxury.text = "[00FF00]終身有效";
            mCostLuxury.text = "花費:" + 8000 + " {daoju_05}";
            mAddSpriteCostLuxury.Refresh();
            mCostLuxury.gameObject.SetActive(true);
            mBuyLuxury.normalSprite = "Btn_samllD_s1";

            EventDelegate.Remove(mBuyLuxury.onClick, OnGetLuxury);
            EventDelegate.Add(mBuyLuxury.onClick, OnBuyLuxury);
        } else {
            mConditionLuxury.gameObject.SetActive(false);
            if (value.luxury.lux_is_get == 2) {
                mBuyLabelLuxury.text = "已領取";
                mBuyLuxury.isEnabled = false;
            } else {
                mBuyLabelLuxury.text = "領取";
                mBuyLuxury.isEnabled = true;
            }
            mDaysLuxury.text = "剩餘可領取天數：" + "[00FF00]永久";
            mCostLuxury.gameObject.SetActive(false);
            mBuyLuxury.normalSprite = "Btn_samllB_s1";

            EventDelegate.Remove(mBuyLuxury.onClick, OnBuyLuxury);
            EventDelegate.Add(mBuyLuxury.onClick, OnGetLuxury);
        }
    }

    
    private void OnShowItem(string type, object data) {
        if (type == "clickGoodsItem" && data != null) {
            UIGoodsItemRenderer.ShowItem(data);
        }
    }
    #endregion

    #region Button Event
	private void OnBuyCommon() {
        // Checks run in order: top-up condition, then gold against the 3000 price shown on the
        // card, and only then the buy request with type 0.
        if (mData.have_pay < mData.need_gold) {
            LabelAlert.Show("儲值條件未達成");
        } else if (GlobalModel.GetUser().gold < 3000) {
            MoneyAlert.Show();
        } else {
            mModel.DoBuyMonthPay(0);
        }
	}

    private void OnBuyLuxury() {
        // Same order as OnBuyCommon, using the luxury condition, an 8000 gold check and type 1.
        if (mData.luxury.lux_have_pay < mData.luxury.lux_need_gold) {
            LabelAlert.Show("儲值條件未達成");
        } else if (GlobalModel.GetUser().gold < 8000) {
            MoneyAlert.Show();
        } else {
            mModel.DoBuyMonthPay(1);
        }
    }

    private void OnGetCommon() {
        // mGetType is set before the request so the later success notice knows which card was
        // claimed.
        mGetType = 0;
        mModel.DoGetMonthPayReward(0);
    }

    private void OnGetLuxury() {
        mGetType = 1;
        mModel.DoGetMonthPayReward(1);
    }
    #endregion

    #region Notification
    private void OnShowReward(object data) {
        if (mGetType == 0) {
            // The reward list shown comes from cached mData, not from the reply; afterwards the
            // state is requested again to redraw both cards.
            RewardPopup.Show(mData.reward, null, string.Empty, 95, 0, "確 定");
        } else if (mGetType == 1) {
            RewardPopup.Show(mData.luxury.lux_reward, null, string.Empty, 95, 0, "確 定");
        }

        mModel.DoOpenMonthPay();
    }

    private void OnToRecharge(object data) {
        // The first argument is need_gold minus have_pay, clamped at zero: 300 needed with 120
        // paid gives 180, and 500 paid gives 0. The second is have_pay.
        MonthCardRechargePopup.Show((mData.need_gold - mData.have_pay > 0 ? mData.need_gold - mData.have_pay : 0).ToString(),
                                    mData.have_pay.ToString(),
                                    GoRecharge);
    }

    /// <summary>
    /// Confirming the recharge prompt opens RechargePopup with 1 and no callback.
    /// </summary>
    private void GoRecharge(object data) {
        RechargePopup.Show(1, null);
    }
    #endregion
}
