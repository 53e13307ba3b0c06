/*
 * Shows both players' names, abilities and a win or loss mark from a BattleRewardValue. It raises
 * "FinishConfirm" on the Confirm button or ten seconds after valid data arrives, and OnDestroy
 * cancels that pending timer.
 */
using UnityEngine;

public class BattleReportFinishController : UIItemRenderer
{
    private UILabel mLeftName;
    private UILabel mRightName;
    private UILabel mLeftAbility;
    private UILabel mRightAbility;
    private UILabel mLeftResult;
    private UILabel mRightResult;

    protected override void Start()
    {
        // CommitData writes these labels, so all of them are found before base.Start runs.
        mLeftName = UnityHelper.GetLabel(transform, "UserInfo/LeftName");
        mRightName = UnityHelper.GetLabel(transform, "UserInfo/RightName");
        mLeftAbility = UnityHelper.GetLabel(transform, "UserInfo/LeftAbility");
        mRightAbility = UnityHelper.GetLabel(transform, "UserInfo/RightAbility");
        mLeftResult = UnityHelper.GetLabel(transform, "UserInfo/LeftResult");
        mRightResult = UnityHelper.GetLabel(transform, "UserInfo/RightResult");
        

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
            mLeftName.text = value.leftName;
            mRightName.text = value.rightName;
            mLeftAbility.text = value.leftAbility.ToString();
            mRightAbility.text = value.rightAbility.ToString();

            // The result is read from the left side's view: Victory marks left as winner in orange
            // and right as loser in black, and any other value swaps them.
            if (value.result == BattleResult.Victory)
            {
                mLeftResult.text = "勝";
                mLeftResult.color = ColorConfig.Orange;
                mRightResult.text = "負";
                mRightResult.color = Color.black;
            }
            else
            {
                mLeftResult.text = "負";
                mLeftResult.color = Color.black;
                mRightResult.text = "勝";
                mRightResult.color = ColorConfig.Orange;
            }

            // The auto-confirm timer starts only when mData is a BattleRewardValue.
            UpdateManager.GetInstance().DelayCall(AutoClose, 10);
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
