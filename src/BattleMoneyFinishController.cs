/*
 * Shows the damage dealt and the silver earned from a BattleRewardValue, then raises
 * "FinishConfirm" with mData. The event fires when the Confirm button is clicked or ten seconds
 * after valid data is shown. OnDestroy cancels that pending timer.
 */
using UnityEngine;

public class BattleMoneyFinishController : UIItemRenderer
{
    private UILabel mDamageValue;
    private UILabel mRewardValue;

    protected override void Start()
    {
        mDamageValue = UnityHelper.GetLabel(transform, "Damage/Value");
        mRewardValue = UnityHelper.GetLabel(transform, "Reward/Value");

        UIButton confirmButton = UnityHelper.GetButton(transform, "Confirm");
        EventDelegate.Add(confirmButton.onClick, OnClickConfirm);

        base.Start();
    }

    private void OnDestroy()
    {
        UpdateManager.GetInstance().RemoveDelayCall(AutoClose);
    }

    protected override void CommitData()
    {
        BattleRewardValue value = mData as BattleRewardValue;

        if (value != null)
        {
            mDamageValue.text = value.damage.ToString();
            mRewardValue.text = value.silver.ToString();

            // The ten-second auto-confirm is armed only when mData is a BattleRewardValue, so null
            // or other data never starts it.
            UpdateManager.GetInstance().DelayCall(AutoClose, 10f);
        }
    }

    private void AutoClose()
    {
        OnClickConfirm();
    }

    private void OnClickConfirm()
    {
        if (eventHandler != null)
            eventHandler("FinishConfirm", mData);
    }
}
